/*
 * Converts text or raw bytes to Base64 and back, then swaps characters using entries from the
 * Base64Symbols table. Encoding replaces entry 0 with entry 6 and entry 12 with entry 18, and
 * decoding undoes those two swaps before calling Convert.FromBase64String. Text goes through UTF-8
 * in both directions, so a string encoded here round-trips through DecodeBase64ToString. Every
 * method catches any exception, writes its message to the console and returns null, so callers
 * must check for null.
 */
using evlero;
using System;
using System.Runtime.CompilerServices;
using System.Text;

namespace Base64Codec {
    internal class Base64Helper {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string EncodeStringToBase64(string text) {
            try {
                // The Replace calls act on unbroken Base64 output, since no line breaks are
                // inserted; decoding has to reverse the same pair of swaps.
                return Convert.ToBase64String(Encoding.UTF8.GetBytes(text), Base64FormattingOptions.None).Replace(Base64Symbols.GetString(0), Base64Symbols.GetString(6)).Replace(Base64Symbols.GetString(12), Base64Symbols.GetString(18));
            } catch (Exception ex) {
                Console.WriteLine(ex.Message);
                // A null argument also ends up here, because Encoding.UTF8.GetBytes throws on
                // null.
                return null;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string DecodeBase64ToString(string encoded) {
            try {
                return Encoding.UTF8.GetString(Convert.FromBase64String(encoded.Replace(Base64Symbols.GetString(6), Base64Symbols.GetString(0)).Replace(Base64Symbols.GetString(18), Base64Symbols.GetString(12))));
            } catch (Exception ex) {
                Console.WriteLine(ex.Message);
                // A null argument fails at the first Replace call and is reported the same way as
                // malformed Base64.
                return null;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string EncodeBytesToBase64(byte[] bytes) {
            try {
                return Convert.ToBase64String(bytes, Base64FormattingOptions.None).Replace(Base64Symbols.GetString(0), Base64Symbols.GetString(6)).Replace(Base64Symbols.GetString(12), Base64Symbols.GetString(18));
            } catch (Exception ex) {
                Console.WriteLine(ex.Message);
                return null;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static byte[] DecodeBase64ToBytes(string encoded) {
            try {
                return Convert.FromBase64String(encoded.Replace(Base64Symbols.GetString(6), Base64Symbols.GetString(0)).Replace(Base64Symbols.GetString(18), Base64Symbols.GetString(12)));
            } catch (Exception ex) {
                Console.WriteLine(ex.Message);
                return null;
            }
        }
    }
}
