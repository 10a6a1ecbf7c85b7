/*
 * Computes a 16-bit CRC over data from offset for length bytes, using the Modbus RTU parameters:
 * start value 0xFFFF, reflected polynomial 0xA001 and no final XOR.
 */
using System.Runtime.CompilerServices;

namespace Crc16 {
    internal class Crc16Calculator {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static ushort ComputeCrc(byte[] data, int offset, int length) {
            int crc = 0xFFFF;
            // A length of 0 returns 0xFFFF, and a range that runs past the array throws.
            for (int i = offset; i < offset + length; i++) {
                crc ^= data[i] & 0xFF;
                for (int bit = 0; bit < 8; bit++) {
                    if ((crc & 1) == 1) {
                        crc = (crc >> 1) ^ 0xA001;
                    } else {
                        crc >>= 1;
                    }
                }
            }
            // Only right shifts and XORs with values below 0x10000 occur, so the cast loses no
            // bits.
            return (ushort)crc;
        }
    }
}
