/*
 * Keeps one shared SerialPort, created on first request, and a Modbus RTU master built on that
 * same port. Because the master uses that port, OpenPort and ClosePort also control the master's
 * link. OpenPort copies the port name, baud rate and parity from SerialSettings into the port
 * before opening it. GetModbusMaster does not open the port, so OpenPort must succeed before
 * requests can go out.
 */
using App.Serial;
using Modbus.Device;
using System;
using System.IO.Ports;
using System.Runtime.CompilerServices;

namespace SerialModbus {
    internal class SerialConnection {
        private static SerialPort serialPort;
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static SerialPort GetSerialPort() {
            if (serialPort == null) {
                serialPort = new SerialPort();
            }
            return serialPort;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string[] GetPortNames() {
            string[] portNames = SerialPort.GetPortNames();
            // Sorting gives callers a stable order, because SerialPort.GetPortNames promises none.
            Array.Sort(portNames);
            return portNames;
        }
        public static ModbusSerialMaster ModbusMaster;
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static ModbusSerialMaster GetModbusMaster() {
            if (ModbusMaster == null) {
                ModbusMaster = ModbusSerialMaster.CreateRtu(GetSerialPort());
                // The read timeout is 200 ms, and with Retries at 0 a request that times out fails
                // on its first attempt.
                ModbusMaster.Transport.ReadTimeout = 200;
                ModbusMaster.Transport.Retries = 0;
                ModbusMaster.Transport.WaitToRetryMilliseconds = 100;
            }
            return ModbusMaster;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool IsPortOpen() {
            return GetSerialPort().IsOpen;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool OpenPort() {
            try {
                GetSerialPort().PortName = SerialSettings.Port;
                GetSerialPort().BaudRate = SerialSettings.Baud;
                // Parity codes work as follows: 1 means odd, 2 means even, and any other value,
                // including 0, means none.
                switch (SerialSettings.Parity) {
                    case 1: {
                        GetSerialPort().Parity = Parity.Odd;
                        break;
                    }
                    case 2: {
                        GetSerialPort().Parity = Parity.Even;
                        break;
                    }
                    default: {
                        GetSerialPort().Parity = Parity.None;
                        break;
                    }
                }
                GetSerialPort().Open();
                return true;
            }
            catch {
                // Every failure is reported only as false, for example an unknown port name, a
                // port in use, or renaming a port that is already open.
                return false;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void ClosePort() {
            GetSerialPort().Close();
        }
    }
}
