using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Configuration;
using System.Diagnostics;
using System.Runtime.CompilerServices;

namespace evlero.Properties
{
	[CompilerGenerated]
	[GeneratedCode("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "16.6.0.0")]
	internal sealed class Settings : ApplicationSettingsBase
	{
		private static Settings defaultInstance;

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void SettingChangingEventHandler(object sender, SettingChangingEventArgs settingChangingEventArgs)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void SettingsSavingEventHandler(object sender, CancelEventArgs e)
		{
		}

		public static Settings Default
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return defaultInstance;
			}
		}

		[UserScopedSetting]
		[DefaultSettingValue("COM1")]
		[DebuggerNonUserCode]
		public string Port
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return (string)this[Base64Symbols.GetString(3262)];
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				this[Base64Symbols.GetString(3262)] = value;
			}
		}

		[UserScopedSetting]
		[DefaultSettingValue("2")]
		[DebuggerNonUserCode]
		public int Parity
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return (int)this[Base64Symbols.GetString(3274)];
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				this[Base64Symbols.GetString(3274)] = value;
			}
		}

		[UserScopedSetting]
		[DefaultSettingValue("38400")]
		[DebuggerNonUserCode]
		public int Baud
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return (int)this[Base64Symbols.GetString(3290)];
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				this[Base64Symbols.GetString(3290)] = value;
			}
		}

		[UserScopedSetting]
		[DefaultSettingValue("1")]
		[DebuggerNonUserCode]
		public string CommAddr
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return (string)this[Base64Symbols.GetString(3302)];
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				this[Base64Symbols.GetString(3302)] = value;
			}
		}

		[UserScopedSetting]
		[DefaultSettingValue("")]
		[DebuggerNonUserCode]
		public string TextBoxValue
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return (string)this["TextBoxValue"];
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				this["TextBoxValue"] = value;
			}
		}

		[UserScopedSetting]
		[DefaultSettingValue("")]
		[DebuggerNonUserCode]
		public string CheckBoxValue
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return (string)this["CheckBoxValue"];
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				this["CheckBoxValue"] = value;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		static Settings()
		{
			defaultInstance = (Settings)SettingsBase.Synchronized(new Settings());
		}
	}
}
