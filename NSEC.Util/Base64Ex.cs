/*
 * Encodes and decodes Base64 in two forms: standard Base64 through the framework, and a variant
 * with its own 64-character alphabet. The Ex encoders pass that alphabet to base64_encode. The Ex
 * decoders pass a 128-entry table indexed by character code to base64_decode, so the alphabet and
 * both table copies must change together for round trips to work. String overloads apply UTF-8 on
 * both sides; byte overloads pass bytes through unchanged.
 */
using System;
using System.Linq;
using System.Text;
using System.IO;

namespace NSEC.Util
{
    public class Base64Ex
    {
        /// <summary>
        /// Standard Base64 only; invalid input throws FormatException from Convert.
        /// </summary>
        public static string Base64Decode(string src)
        {
            string result = Encoding.UTF8.GetString(Convert.FromBase64String(src));
            return result;
        }
        //加密解密的方法没有进行过加令，任何人均可进行解密，有漏洞。
        private static string base64_encode(byte[] str, string encodeChars)
        {
            string result = String.Empty;
            int i = 0;
            int len = str.Length;

            while (i < len)
            {
                Byte c1 = str[i++];
                if (i == len)
                {
                    result += encodeChars[c1 >> 2];
                    result += encodeChars[(c1 & 0x3) << 4];
                    result += "==";
                    break;
                }
                Byte c2 = str[i++];
                if (i == len)
                {
                    result += encodeChars[c1 >> 2];
                    result += encodeChars[((c1 & 0x3) << 4) | ((c2 & 0xF0) >> 4)];
                    result += encodeChars[(c2 & 0xF) << 2];
                    result += "=";
                    break;
                }
                Byte c3 = str[i++];
                result += encodeChars[c1 >> 2];
                result += encodeChars[((c1 & 0x3) << 4) | ((c2 & 0xF0) >> 4)];
                result += encodeChars[((c2 & 0xF) << 2) | ((c3 & 0xC0) >> 6)];
                result += encodeChars[c3 & 63];
            }
            return result;
        }

        private static MemoryStream base64_decode(string str, int[] decodeChars)
        {
            // Reverses base64_encode: characters whose table entry is -1 are skipped. The first
            // two valid characters yield one byte, and the third and fourth add one byte each.
            int i = 0;
            int len = str.Length;
            MemoryStream ms = new MemoryStream();

            int c1, c2, c3, c4;
            while (i < len)
            {
                do
                {
                    // The table is indexed directly by character code, so only characters below
                    // 128 can be looked up; any other character throws IndexOutOfRangeException.
                    c1 = decodeChars[str[i++]];

                } while (i < len && c1 == -1);
                if (c1 == -1) break;
                do
                {
                    c2 = decodeChars[str[i++]];
                } while (i < len && c2 == -1);
                if (c2 == -1) break;
                // First byte: all 6 bits of c1 and the top 2 bits of c2.
                Byte B = (byte)((c1 << 2) | ((c2 & 0x30) >> 4));
                ms.WriteByte(B);

                do
                {
                    c3 = str[i++];
                    // Padding is checked on the raw character before the table lookup, so "=" ends
                    // decoding and returns the bytes written so far.
                    if (c3 == '=') return ms;
                    c3 = decodeChars[c3];
                } while (i < len && c3 == -1);
                if (c3 == -1) break;
                // Second byte: low 4 bits of c2 and bits 2 to 5 of c3; the third byte below joins
                // the low 2 bits of c3 with all of c4.
                Byte C2 = (byte)(((c2 & 0x0F) << 4) + ((c3 & 0x3C) >> 2));
                ms.WriteByte(C2);
                do
                {
                    c4 = str[i++];
                    if (c4 == '=') return ms;
                    c4 = decodeChars[c4];
                } while (i < len && c4 == -1);
                if (c4 == -1) break;

                Byte C3 = (byte)(((c3 & 0x03) << 6) | c4);
                ms.WriteByte(C3);
            }

            return ms;
        }

        public static string Base64EncodeExUTF8(string str)
        {
            // With this alphabet the output is not readable by Convert.FromBase64String, only by
            // the Ex decoders.
            string encodeChars ="5Zx8RzaFcjCpwTUMmf7Q3qYrnJIgL2htPyoeuOS9+4HWilv/NBdDEKAbXG01ksV6";
            byte[] data = Encoding.UTF8.GetBytes(str);

            return base64_encode(data, encodeChars);
        }

        public static string Base64EncodeExUTF8(byte[] strs)
        {
            string encodeChars ="5Zx8RzaFcjCpwTUMmf7Q3qYrnJIgL2htPyoeuOS9+4HWilv/NBdDEKAbXG01ksV6";
            return base64_encode(strs, encodeChars);
        }

        public static string Base64DecodeExUTF8(string str)
        {
            // Maps character codes 0 to 127 to alphabet positions, with -1 for characters outside
            // the alphabet; must stay identical to the copy in Base64DecodeExBUTF8.
            int[] decodeChars = new int[]{
    -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1,
    -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1,
    -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, 40, -1, -1, -1, 47,
    58, 59, 29, 20, 41,  0, 63, 18,  3, 39, -1, -1, -1, -1, -1, -1,
    -1, 54, 49, 10, 51, 52,  7, 57, 42, 26, 25, 53, 28, 15, 48, 37,
    32, 19,  4, 38, 13, 14, 62, 43, 56, 22,  1, -1, -1, -1, -1, -1,
    -1,  6, 55,  8, 50, 35, 17, 27, 30, 44,  9, 60, 45, 16, 24, 34,
    11, 21, 23, 61, 31, 36, 46, 12,  2, 33,  5, -1, -1, -1, -1, -1 };

            MemoryStream retBuf = base64_decode(str, decodeChars);
            return Encoding.UTF8.GetString(retBuf.ToArray());
        }

        public static byte[] Base64DecodeExBUTF8(string str)
        {
            int[] decodeChars = new int[] {
    -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1,
    -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1,
    -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, 40, -1, -1, -1, 47,
    58, 59, 29, 20, 41, 0, 63, 18, 3, 39, -1, -1, -1, -1, -1, -1,
    -1, 54, 49, 10, 51, 52, 7, 57, 42, 26, 25, 53, 28, 15, 48, 37,
    32, 19, 4, 38, 13, 14, 62, 43, 56, 22, 1, -1, -1, -1, -1, -1,
    -1, 6, 55, 8, 50, 35, 17, 27, 30, 44, 9, 60, 45, 16, 24, 34,
    11, 21, 23, 61, 31, 36, 46, 12, 2, 33, 5, -1, -1, -1, -1, -1 };
            MemoryStream ms = base64_decode(str, decodeChars);
            return ms.ToArray();
        }

    }
}
