/*
 * Keeps the serial connection values (port, baud, parity, address) and two form values in the
 * user-scoped Settings.Default store, and exposes them as static properties that read and write
 * that store directly. Each setter saves the whole store right after assigning, so a change
 * persists with no later call, and setting several values saves once per value. The static
 * constructor builds a fixed list of baud rates and three command names fetched by index from
 * Base64Symbols.
 */
using System.Runtime.CompilerServices;
using evlero;
using evlero.Properties;

namespace App.Serial
{
	internal class SerialSettings
	{
		/// <summary>
		/// The entries are boxed ints, so code that reads them must unbox to int. The stored
		/// default Baud of 38400 is one of these entries.
		/// </summary>
		public static readonly object[] BaudRates;

		public static readonly string[] CommandNames;

		public static string Port
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return Settings.Default.Port;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				Settings.Default.Port = value;
				// Saving here makes the new value last beyond this process. Without it, the change
				// would be lost when the application exits.
				Settings.Default.Save();
			}
		}

		public static int Baud
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return Settings.Default.Baud;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				Settings.Default.Baud = value;
				Settings.Default.Save();
			}
		}

		public static int Parity
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return Settings.Default.Parity;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				Settings.Default.Parity = value;
				Settings.Default.Save();
			}
		}

		public static string CommAddr
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return Settings.Default.CommAddr;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				Settings.Default.CommAddr = value;
				Settings.Default.Save();
			}
		}

		public static string TextBoxValue
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return Settings.Default.TextBoxValue;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				Settings.Default.TextBoxValue = value;
				Settings.Default.Save();
			}
		}

		public static string CheckBoxValue
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return Settings.Default.CheckBoxValue;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				Settings.Default.CheckBoxValue = value;
				Settings.Default.Save();
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		static SerialSettings()
		{
			BaudRates = new object[]
			{
				600, 1200, 2400, 4800, 9600, 14400, 19200, 28800, 38400, 57600,
				76800, 96000, 115200
			};
			CommandNames = new string[]
			{
				Base64Symbols.GetString(3232),
				Base64Symbols.GetString(3242),
				Base64Symbols.GetString(3252)
			};
		}
	}
}
