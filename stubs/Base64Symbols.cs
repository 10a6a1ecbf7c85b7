// Stand-in for the string table in which the shipped build hides its own strings; they stay
// hidden. A property accessor (get_X or set_X), such as a setting's, gets its own name X, the key
// ApplicationSettingsBase wants; any other caller gets a placeholder of the number, e.g. "#3232".
using System.Diagnostics;
using System.Runtime.CompilerServices;

namespace evlero
{
	internal class Base64Symbols
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static string GetString(int number)
		{
			string caller = new StackFrame(1).GetMethod().Name;
			return caller.StartsWith("get_") || caller.StartsWith("set_") ? caller.Substring(4) : "#" + number;
		}
	}
}
