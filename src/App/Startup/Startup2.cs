/*
 * Entry point: it sets up visual styles and text rendering before any form exists, then runs
 * FormMain with the command-line arguments until that form closes.
 */
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using evlero;

namespace App.Startup
{
	internal static class Startup2
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void Main(string[] args)
		{
			Application.EnableVisualStyles();
			Application.SetCompatibleTextRenderingDefault(false);
			Application.Run(new FormMain(args));
		}
	}
}
