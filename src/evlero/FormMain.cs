/*
 * Builds a window with the serial settings and command inputs in a top panel and a log box filling
 * the rest. The inputs are filled from SerialSettings, and a first command-line argument overrides
 * the saved port. The open button toggles SerialConnection, storing the chosen settings in
 * SerialSettings first because OpenPort reads them from there. The send button parses the value
 * box into a start address and register words and calls the Modbus master picked by command index:
 * 0 reads, 1 writes one register, 2 writes several. Results and error messages are appended to the
 * log.
 */
using System;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using App.Serial;
using Base64Codec;
using SerialModbus;

namespace evlero
{
	/// <summary>
	/// The main window: the serial settings, open / close, and the Modbus commands by position.
	/// </summary>
	internal class FormMain : Form
	{
		private ComboBox comboBoxPort = new ComboBox { Name = "comboBoxPort" };

		private ComboBox comboBoxBaud = new ComboBox { Name = "comboBoxBaud", DropDownStyle = ComboBoxStyle.DropDownList };

		private ComboBox comboBoxParity = new ComboBox { Name = "comboBoxParity", DropDownStyle = ComboBoxStyle.DropDownList };

		private TextBox textBoxAddr = new TextBox { Name = "textBoxAddr", Width = 40 };

		private Button buttonOpen = new Button { Name = "buttonOpen", Text = "Open" };

		private ComboBox comboBoxCommand = new ComboBox { Name = "comboBoxCommand", DropDownStyle = ComboBoxStyle.DropDownList };

		private TextBox textBoxValue = new TextBox { Name = "textBoxValue", Width = 200 };

		private CheckBox checkBoxValue = new CheckBox { Name = "checkBoxValue", Text = "Base64" };

		private Button buttonSend = new Button { Name = "buttonSend", Text = "Send" };

		private TextBox textBoxLog = new TextBox { Name = "textBoxLog", Multiline = true, ReadOnly = true, ScrollBars = ScrollBars.Vertical, Dock = DockStyle.Fill };

		[MethodImpl(MethodImplOptions.NoInlining)]
		public FormMain(string[] args)
		{
			Text = "evlero";
			Width = 800;
			FlowLayoutPanel panel = new FlowLayoutPanel { Dock = DockStyle.Top, AutoSize = true };
			panel.Controls.AddRange(new Control[]
			{
				Caption("Port"), comboBoxPort, Caption("Baud"), comboBoxBaud, Caption("Parity"), comboBoxParity,
				Caption("Address"), textBoxAddr, buttonOpen, Caption("Command"), comboBoxCommand,
				Caption("Value"), textBoxValue, checkBoxValue, buttonSend
			});
			// The Fill log box is added before the Top panel because WinForms docks from the end
			// of the collection backwards, so the panel claims its strip first and the log fills
			// what is left.
			Controls.Add(textBoxLog);
			Controls.Add(panel);
			comboBoxPort.Items.AddRange(SerialConnection.GetPortNames());
			comboBoxPort.Text = args.Length > 0 ? args[0] : SerialSettings.Port;
			comboBoxBaud.Items.AddRange(SerialSettings.BaudRates);
			comboBoxBaud.SelectedItem = SerialSettings.Baud;
			comboBoxParity.Items.AddRange(new object[] { "None", "Odd", "Even" });
			// Parity is kept as an index, 0 None, 1 Odd, 2 Even, in the same order as these items.
			comboBoxParity.SelectedIndex = SerialSettings.Parity;
			textBoxAddr.Text = SerialSettings.CommAddr;
			comboBoxCommand.Items.AddRange(SerialSettings.CommandNames);
			comboBoxCommand.SelectedIndex = 0;
			textBoxValue.Text = SerialSettings.TextBoxValue;
			// The checkbox state is saved as text by ToString, so only "True" checks it.
			checkBoxValue.Checked = SerialSettings.CheckBoxValue == bool.TrueString;
			buttonOpen.Click += buttonOpen_Click;
			buttonSend.Click += buttonSend_Click;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private static Label Caption(string text)
		{
			return new Label { Text = text, AutoSize = true, Anchor = AnchorStyles.Left };
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void Log(string line)
		{
			textBoxLog.AppendText(line + Environment.NewLine);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void buttonOpen_Click(object sender, EventArgs e)
		{
			if (SerialConnection.IsPortOpen())
			{
				SerialConnection.ClosePort();
				Log("Closed " + SerialSettings.Port);
			}
			else
			{
				// Settings are stored before OpenPort because it opens the port from them, not
				// from the controls.
				SerialSettings.Port = comboBoxPort.Text;
				SerialSettings.Baud = (int)comboBoxBaud.SelectedItem;
				SerialSettings.Parity = comboBoxParity.SelectedIndex;
				SerialSettings.CommAddr = textBoxAddr.Text;
				Log((SerialConnection.OpenPort() ? "Opened " : "Cannot open ") + SerialSettings.Port);
			}
			// The text follows the port's real state, so a failed open still reads Open.
			buttonOpen.Text = SerialConnection.IsPortOpen() ? "Close" : "Open";
		}

		// The value box holds the register address, then the count (read), the value (write single)
		// or the values (write multiple); with Base64 checked the values are one Base64 text of the
		// registers' big-endian bytes, and read registers are shown that way.
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void buttonSend_Click(object sender, EventArgs e)
		{
			// Inputs are saved before any parsing, so even text that fails below is kept.
			SerialSettings.CommAddr = textBoxAddr.Text;
			SerialSettings.TextBoxValue = textBoxValue.Text;
			SerialSettings.CheckBoxValue = checkBoxValue.Checked.ToString();
			try
			{
				byte slaveAddress = byte.Parse(SerialSettings.CommAddr);
				string[] words = textBoxValue.Text.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
				// Empty text leaves no words[0]; the exception lands in the catch and its message
				// is logged.
				ushort start = ushort.Parse(words[0]);
				ushort[] values;
				// Base64 applies only to writes; a read's count is parsed as a decimal number
				// whether or not the box is checked.
				if (checkBoxValue.Checked && comboBoxCommand.SelectedIndex != 0)
				{
					byte[] bytes = Base64Helper.DecodeBase64ToBytes(words[1]) ?? throw new FormatException("Not Base64: " + words[1]);
					// Pairs bytes high byte first: "AAEAAg==" decodes to 00 01 00 02, giving
					// registers 1 and 2; an odd last byte is dropped.
					values = Enumerable.Range(0, bytes.Length / 2).Select(i => (ushort)(bytes[2 * i] << 8 | bytes[2 * i + 1])).ToArray();
				}
				else
				{
					values = words.Skip(1).Select(ushort.Parse).ToArray();
				}
				switch (comboBoxCommand.SelectedIndex)
				{
					case 0:
						// values[0] is the register count here, e.g. "100 3" reads registers 100
						// to 102.
						ushort[] read = SerialConnection.GetModbusMaster().ReadHoldingRegisters(slaveAddress, start, values[0]);
						// The reverse of the decoding above: registers 1 and 2 become bytes 00 01
						// 00 02, logged as "AAEAAg==".
						Log(checkBoxValue.Checked ? Base64Helper.EncodeBytesToBase64(read.SelectMany(v => new[] { (byte)(v >> 8), (byte)v }).ToArray()) : string.Join(" ", read));
						break;
					case 1:
						// Only the first value is written; further words are ignored.
						SerialConnection.GetModbusMaster().WriteSingleRegister(slaveAddress, start, values[0]);
						Log("Written");
						break;
					case 2:
						SerialConnection.GetModbusMaster().WriteMultipleRegisters(slaveAddress, start, values);
						Log("Written");
						break;
				}
			}
			catch (Exception ex)
			{
				Log(ex.Message);
			}
		}
	}
}
