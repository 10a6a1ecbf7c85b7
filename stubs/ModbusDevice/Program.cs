// Stand-in for the embedded controller: a Modbus RTU slave with 65536 holding registers on one end
// of a pseudo-terminal pair, answering functions 3, 6 and 16. Usage: mono ModbusDevice.exe PTY [ADDRESS]
using System;
using System.IO;
using Crc16;

namespace ModbusDevice {
    internal class Program {
        private static readonly ushort[] Registers = new ushort[65536];

        private static void Main(string[] args) {
            byte address = args.Length > 1 ? byte.Parse(args[1]) : (byte)1;
            using (FileStream pty = new FileStream(args[0], FileMode.Open, FileAccess.ReadWrite, FileShare.ReadWrite, 1)) {
                byte[] frame = new byte[300];
                int length = 0;
                while (true) {
                    int read = pty.Read(frame, length, frame.Length - length);
                    if (read == 0) {
                        return;
                    }
                    length += read;
                    // A frame's length follows from its function; for any other function, what has come.
                    int need = length < 2 ? 2 : frame[1] == 3 || frame[1] == 6 ? 8 : frame[1] != 16 ? length : length < 7 ? 9 : 9 + frame[6];
                    if (length < need) {
                        continue;
                    }
                    length = 0;
                    ushort crc = Crc16Calculator.ComputeCrc(frame, 0, need - 2);
                    if (need < 4 || frame[0] != address || frame[need - 2] != (byte)crc || frame[need - 1] != crc >> 8) {
                        continue;
                    }
                    byte[] reply = Answer(frame);
                    reply[0] = address;
                    crc = Crc16Calculator.ComputeCrc(reply, 0, reply.Length - 2);
                    reply[reply.Length - 2] = (byte)crc;
                    reply[reply.Length - 1] = (byte)(crc >> 8);
                    pty.Write(reply, 0, reply.Length);
                    pty.Flush();
                }
            }
        }

        // The reply without its address and CRC, which the caller fills in.
        private static byte[] Answer(byte[] frame) {
            int start = frame[2] << 8 | frame[3], count = frame[4] << 8 | frame[5];
            byte[] reply = new byte[8];
            Array.Copy(frame, reply, 6);
            try {
                switch (frame[1]) {
                    case 3:
                        reply = new byte[5 + 2 * count];
                        reply[1] = 3;
                        reply[2] = (byte)(2 * count);
                        for (int i = 0; i < count; i++) {
                            reply[3 + 2 * i] = (byte)(Registers[start + i] >> 8);
                            reply[4 + 2 * i] = (byte)Registers[start + i];
                        }
                        return reply;
                    case 6:
                        Registers[start] = (ushort)count;
                        return reply;
                    case 16:
                        for (int i = 0; i < count; i++) {
                            Registers[start + i] = (ushort)(frame[7 + 2 * i] << 8 | frame[8 + 2 * i]);
                        }
                        return reply;
                }
                return new byte[] { 0, (byte)(frame[1] | 0x80), 1, 0, 0 };
            } catch (IndexOutOfRangeException) {
                return new byte[] { 0, (byte)(frame[1] | 0x80), 2, 0, 0 };
            }
        }
    }
}
