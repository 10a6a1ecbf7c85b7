/*
 * Runs xUnit tests on the window and on the serial, settings, CRC and Base64 helpers. The window
 * is driven by finding its controls by name, setting them, clicking buttons and reading the last
 * log line. SerialSettings and SerialConnection are shared static state and the window tests talk
 * to one device. For that reason the assembly attribute turns off parallel runs, and each test
 * sets the settings it relies on.
 */
using System.Linq;
using System.Windows.Forms;
using App.Serial;
using Base64Codec;
using Crc16;
using evlero;
using evlero.Properties;
using SerialModbus;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace evlero.Tests
{
	// Run through stubs/with-device: the device stand-in answers at /dev/ttyUSB0, address 1.
	public class EvleroTests
	{
		/// <summary>
		/// Searches nested controls too, since most sit inside the panel; Single throws unless
		/// exactly one control has the name.
		/// </summary>
		private static T Find<T>(Form form, string name) where T : Control
		{
			return (T)form.Controls.Find(name, true).Single();
		}

		private static string Send(Form form, int command, string value, bool base64)
		{
			Find<ComboBox>(form, "comboBoxCommand").SelectedIndex = command;
			Find<TextBox>(form, "textBoxValue").Text = value;
			Find<CheckBox>(form, "checkBoxValue").Checked = base64;
			Find<Button>(form, "buttonSend").PerformClick();
			// Log ends each line with a newline, so the last element of Lines is empty and the
			// latest message is the one before it.
			return Find<TextBox>(form, "textBoxLog").Lines.Reverse().Skip(1).First();
		}

		[Fact]
		public void StartShowsSavedSettingsAndSurvivesBadInput()
		{
			SerialSettings.Baud = 9600;
			using (FormMain form = new FormMain(new[] { "/dev/ttyS7" }))
			{
				form.Show();
				Assert.Equal("/dev/ttyS7", Find<ComboBox>(form, "comboBoxPort").Text);
				ComboBox baud = Find<ComboBox>(form, "comboBoxBaud");
				Assert.Equal(13, baud.Items.Count);
				Assert.Equal(9600, baud.SelectedItem);
				Assert.Equal(3, Find<ComboBox>(form, "comboBoxCommand").Items.Count);
				// An empty value gives the handler no start address; the test checks only that an
				// error message was logged instead of thrown.
				Assert.NotEmpty(Send(form, 0, "", false));
			}
		}

		[Fact]
		public void SerialSettingsPersist()
		{
			SerialSettings.Port = "/dev/ttyS3";
			SerialSettings.Baud = 57600;
			SerialSettings.Parity = 1;
			SerialSettings.CommAddr = "7";
			SerialSettings.TextBoxValue = "1 2";
			SerialSettings.CheckBoxValue = "True";
			// Reload reads the stored values back, so the check passes only if each setter saved
			// its value.
			Settings.Default.Reload();
			Assert.Equal(new object[] { "/dev/ttyS3", 57600, 1, "7", "1 2", "True" },
				new object[] { SerialSettings.Port, SerialSettings.Baud, SerialSettings.Parity, SerialSettings.CommAddr, SerialSettings.TextBoxValue, SerialSettings.CheckBoxValue });
		}

		[Fact]
		public void PortListIsSortedAndHasTheDevice()
		{
			string[] names = SerialConnection.GetPortNames();
			Assert.Contains("/dev/ttyUSB0", names);
			Assert.Equal(names.OrderBy(n => n, System.StringComparer.InvariantCulture), names);
		}

		[Fact]
		public void OpenPortAppliesSettingsAndReportsFailure()
		{
			SerialSettings.Port = "/dev/ttyUSB0";
			SerialSettings.Baud = 14400;
			for (int parity = 0; parity < 3; parity++)
			{
				SerialSettings.Parity = parity;
				Assert.True(SerialConnection.OpenPort());
				Assert.True(SerialConnection.IsPortOpen());
				Assert.Equal(new[] { System.IO.Ports.Parity.None, System.IO.Ports.Parity.Odd, System.IO.Ports.Parity.Even }[parity], SerialConnection.GetSerialPort().Parity);
				SerialConnection.ClosePort();
				Assert.False(SerialConnection.IsPortOpen());
			}
			SerialSettings.Port = "/dev/ttyNone";
			// A port that does not exist makes OpenPort return false instead of throwing.
			Assert.False(SerialConnection.OpenPort());
		}

		[Fact]
		public void WindowCommandsReachTheDevice()
		{
			SerialSettings.CommAddr = "1";
			using (FormMain form = new FormMain(new[] { "/dev/ttyUSB0" }))
			{
				form.Show();
				Find<Button>(form, "buttonOpen").PerformClick();
				Assert.True(SerialConnection.IsPortOpen());
				Assert.Equal("Written", Send(form, 2, "100 7 8 9", false));
				Assert.Equal("Written", Send(form, 1, "101 65535", false));
				// Registers 100 to 102 got 7, 8 and 9, then 101 was overwritten with 65535.
				Assert.Equal("7 65535 9", Send(form, 0, "100 3", false));
				Assert.Equal("Written", Send(form, 2, "200 AAEAAg==", true));
				Assert.Equal("1 2", Send(form, 0, "200 2", false));
				Assert.Equal("AAEAAg==", Send(form, 0, "200 2", true));
				// Two registers from 65535 run past the device's last register, so it answers with
				// exception code 2.
				Assert.EndsWith("code 2", Send(form, 0, "65535 2", false));
				Find<TextBox>(form, "textBoxAddr").Text = "9";
				// The device answers only address 1, so a request to 9 gets no reply and the read
				// ends in a timeout whose message is logged.
				Assert.Contains("time", Send(form, 0, "100 1", false).ToLower());
				Find<Button>(form, "buttonOpen").PerformClick();
				Assert.False(SerialConnection.IsPortOpen());
			}
		}

		[Fact]
		public void Crc16OfKnownFrameHonoursOffsetAndLength()
		{
			byte[] frame = { 0xFF, 0x01, 0x03, 0x00, 0x00, 0x00, 0x01, 0xFF };
			// Bytes 1 to 6 are a read of one register at address 0 from slave 1, whose CRC is
			// 0x0A84, sent low byte first as 84 0A; the 0xFF bytes around them must not count.
			Assert.Equal(0x0A84, Crc16Calculator.ComputeCrc(frame, 1, 6));
		}

		[Fact]
		public void Base64RoundTripsAndRejectsBadInput()
		{
			Assert.Equal("Grüße, €", Base64Helper.DecodeBase64ToString(Base64Helper.EncodeStringToBase64("Grüße, €")));
			Assert.Equal("AAEC/w==", Base64Helper.EncodeBytesToBase64(new byte[] { 0, 1, 2, 255 }));
			Assert.Equal(new byte[] { 0, 1, 2, 255 }, Base64Helper.DecodeBase64ToBytes("AAEC/w=="));
			Assert.Null(Base64Helper.DecodeBase64ToBytes("@@@"));
			Assert.Null(Base64Helper.DecodeBase64ToString(null));
			Assert.Null(Base64Helper.EncodeStringToBase64(null));
		}
	}
}
