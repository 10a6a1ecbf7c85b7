// Stand-in for NModbus4's Modbus.Device.ModbusSerialMaster, which no registry here serves: a small
// Modbus RTU master on the SerialPort it is given, with only the members this program calls.
using System;
using System.IO;
using System.IO.Ports;
using System.Runtime.CompilerServices;
using System.Threading;
using Crc16;

namespace Modbus.Device {
    internal class ModbusSerialTransport {
        internal SerialPort Port;

        public int ReadTimeout {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return Port.ReadTimeout; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { Port.ReadTimeout = value; }
        }

        /// <summary>
        /// Retries and WaitToRetryMilliseconds start at 0 in this stub, so a failed exchange is not
        /// retried unless they are set; NModbus4 defaults them to 3 and 250.
        /// </summary>
        public int Retries { get; set; }

        public int WaitToRetryMilliseconds { get; set; }
    }

    internal class ModbusSerialMaster {
        public ModbusSerialTransport Transport { get; private set; }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static ModbusSerialMaster CreateRtu(SerialPort serialPort) {
            return new ModbusSerialMaster { Transport = new ModbusSerialTransport { Port = serialPort } };
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public ushort[] ReadHoldingRegisters(byte slaveAddress, ushort startAddress, ushort numberOfPoints) {
            // No range check of numberOfPoints here, unlike NModbus4, which throws
            // ArgumentException outside 1 to 125.
            byte[] reply = Exchange(slaveAddress, 3, Words(startAddress, numberOfPoints), 5 + 2 * numberOfPoints);
            ushort[] values = new ushort[numberOfPoints];
            for (int i = 0; i < values.Length; i++) {
                values[i] = (ushort)(reply[3 + 2 * i] << 8 | reply[4 + 2 * i]);
            }
            return values;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void WriteSingleRegister(byte slaveAddress, ushort registerAddress, ushort value) {
            Exchange(slaveAddress, 6, Words(registerAddress, value), 8);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void WriteMultipleRegisters(byte slaveAddress, ushort startAddress, ushort[] data) {
            byte[] values = Words(data);
            byte[] body = new byte[5 + values.Length];
            Words(startAddress, (ushort)data.Length).CopyTo(body, 0);
            body[4] = (byte)values.Length;
            values.CopyTo(body, 5);
            Exchange(slaveAddress, 16, body, 8);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static byte[] Words(params ushort[] words) {
            byte[] bytes = new byte[2 * words.Length];
            for (int i = 0; i < words.Length; i++) {
                bytes[2 * i] = (byte)(words[i] >> 8);
                bytes[2 * i + 1] = (byte)words[i];
            }
            return bytes;
        }

        // Sends [address, function, body, CRC low, CRC high] and returns the checked reply.
        [MethodImpl(MethodImplOptions.NoInlining)]
        private byte[] Exchange(byte slaveAddress, byte function, byte[] body, int replyLength) {
            byte[] frame = new byte[body.Length + 4];
            frame[0] = slaveAddress;
            frame[1] = function;
            body.CopyTo(frame, 2);
            ushort crc = Crc16Calculator.ComputeCrc(frame, 0, frame.Length - 2);
            frame[frame.Length - 2] = (byte)crc;
            frame[frame.Length - 1] = (byte)(crc >> 8);
            SerialPort port = Transport.Port;
            for (int attempt = 0; ; attempt++) {
                try {
                    port.DiscardInBuffer();
                    port.Write(frame, 0, frame.Length);
                    byte[] reply = new byte[replyLength];
                    Read(port, reply, 0, 5);
                    bool refused = reply[1] == (function | 0x80);
                    int length = refused ? 5 : replyLength;
                    Read(port, reply, 5, length);
                    crc = Crc16Calculator.ComputeCrc(reply, 0, length - 2);
                    if (reply[0] != slaveAddress || (reply[1] & 0x7F) != function || reply[length - 2] != (byte)crc || reply[length - 1] != crc >> 8) {
                        throw new IOException("Bad Modbus reply (address, function or CRC)");
                    }
                    if (refused) {
                        // An exception reply throws InvalidOperationException in this stub;
                        // NModbus4 throws its SlaveException, with a different message.
                        throw new InvalidOperationException("Modbus exception reply: function " + function + ", code " + reply[2]);
                    }
                    return reply;
                } catch (Exception e) when ((e is IOException || e is TimeoutException) && attempt < Transport.Retries) {
                    Thread.Sleep(Transport.WaitToRetryMilliseconds);
                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void Read(SerialPort port, byte[] buffer, int from, int to) {
            while (from < to) {
                from += port.Read(buffer, from, to - from);
            }
        }
    }
}
