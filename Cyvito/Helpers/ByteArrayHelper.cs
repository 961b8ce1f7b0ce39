/*
 * Static helpers for raw byte work: big-endian integer reads and writes, sub-array copy and
 * comparison, concatenation, hex text conversion in both directions, a CRC-16 checksum, left
 * zero-padding of short strings, and loading embedded resources as byte arrays. The methods share
 * no state, and the only call between them is the extension ConcatArrays forwarding to the params
 * form. None checks bounds itself, so an out-of-range start or count surfaces as
 * IndexOutOfRangeException from the array access.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;

namespace Cyvito.Helpers
{
    public static class ByteArrayHelper
    {
        /// <summary>
        /// Reads two bytes most-significant first: for b[start]=0x12 and b[start+1]=0x34 the loop
        /// gives 0x12, then 0x1234.
        /// </summary>
        public static UInt16 GetUshortBigEndian(byte[] b, int start)
        {
            uint result = 0;
            for (int n=0; n<2; n++)
            {
                result = (result << 8) + b[start + n];                
            }
            return (UInt16)result;
        }

        public static UInt32 GetUintBigEndian(byte[] b, int start)
        {
            uint result = 0;
            for (int n = 0; n < 4; n++)
            {
                result = (result << 8) + b[start + n];
            }
            return result;
        }

        /// <summary>
        /// Shifting a ulong drops bits past 64, so with len above 8 only the last eight bytes read
        /// survive. Len 0 returns 0, and a smaller len reads a shorter big-endian value: len 3 over
        /// 01 02 03 gives 0x010203.
        /// </summary>
        public static UInt64 GetULongBigEndian(byte[] b, int start, int len = 8)
        {
            ulong result = 0;
            for (int n = 0; n < len; n++)
            {
                result = (result << 8) + b[start + n];
            }
            return result;
        }

        /// <summary>
        /// Fills from the last index backward with the low byte of v, so v=0x0102 with count=2
        /// yields {0x01,0x02}. A count below 8 drops the high bytes, and a count above 8 leaves
        /// leading zeros.
        /// </summary>
        public static byte[] GetBytesBigEndian(UInt64 v, int count = 8)
        {
            byte[] result = new byte[count];
            for (int n = count - 1; n >= 0; n--)
            {
                result[n] = (byte)v;
                v >>= 8;
            }
            return result;
        }

        public static byte[] GetArray(this byte[] b, int start, int count)
        {
            byte[] result = new byte[count];
            for (int n = 0; n < count; n++)
            {
                result[n] = b[start + n];
            }
            return result;
        }

        /// <summary>
        /// Compares count bytes from each start; a count of 0 or less returns true without touching
        /// either array.
        /// </summary>
        public static bool IsFragmentsEquals(byte[] a, int startA, byte[] b, int startB, int count)
        {
            for (int n = 0; n < count; n++)
            {
                if (a[startA + n] != b[startB + n])
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Sums all lengths first so the result is allocated once, then copies each array at the
        /// running offset in argument order.
        /// </summary>
        public static byte[] ConcatArrays(params byte[][] arrays)
        {
            byte[] result = new byte[arrays.Sum(x => x.Length)];
            int offset = 0;
            foreach (byte[] array in arrays)
            {
                array.CopyTo(result, offset);
                offset += array.Length;
            }
            return result;
        }

        /// <summary>
        /// The extension form: first followed by the other arrays.
        /// </summary>
        public static byte[] ConcatArrays(this byte[] first, params byte[][] arrays) => ConcatArrays(arrays.Prepend(first).ToArray());

        public static byte[] HexToBytes(string hex)
        {
            // Each byte needs exactly two hex digits, so an odd length throws before parsing. A
            // non-hex pair makes byte.Parse throw FormatException, and either letter case is
            // accepted.
            if (hex.Length % 2 != 0)
                throw new InvalidOperationException();
            byte[] result = new byte[hex.Length / 2];
            for (int n=0; n<result.Length;n++)
            {
                result[n] = byte.Parse(hex.Substring(n * 2, 2), System.Globalization.NumberStyles.HexNumber);
            }
            return result;
        }

        public static string BytesToHex(byte[] bytes)
        {
            // Emits two uppercase digits per byte, so {0x0A,0xFF} becomes "0AFF"; an empty array
            // gives an empty string.
            StringBuilder sb = new StringBuilder(bytes.Length * 2);
            foreach (byte b in bytes)
                sb.Append(b.ToString("X2"));
            return sb.ToString();
        }

        public static byte[] HexStringToByteArray(String s)
        {
            // Spaces are removed before the length check, so "0A 1B" is parsed as "0A1B" and gives
            // {0x0A,0x1B}.
            s = s.Replace(" ", "");
            int len = s.Length;

            if (len % 2 == 1)
            {
                throw new ArgumentException("Hex string must have even number of characters");
            }

            byte[] data = new byte[len / 2];
            for (int i = 0; i < len; i += 2)
            {
                UInt16 a;
                UInt16 b;

                try
                {
                    // Appending "0" makes the first digit the high nibble, and prefixing "0" keeps
                    // the second as the low one. For "AB", a=0xA0=160 and b=0x0B=11, so the stored
                    // byte is 171.
                    a = (UInt16)Convert.ToInt32(s[i].ToString() + "0", 16);
                    b = (UInt16)Convert.ToInt32("0" + s[i + 1].ToString(), 16);
                }
                catch (Exception)
                {
                    // A pair containing a non-hex character makes Convert throw, and the pair is
                    // skipped. That output byte stays zero, and later pairs are still decoded.
                    continue;
                }

                data[i / 2] = (byte)(a + b);
            }

            return data;
        }

        public static bool IsEquals(byte[] a, byte[] b)
        {
            // Two null references count as equal; one null and one non-null do not.
            if (a == null && b == null)
                return true;
            if (a == null || b == null)
                return false;
            if (a.Length != b.Length)
                return false;
            for(int n=0; n<a.Length; n++)
            {
                if (a[n] != b[n])
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Computes the MSB-first CRC-16 with polynomial 0x1021, initial value 0xFFFF and no final
        /// XOR; an empty array returns 0xFFFF.
        /// </summary>
        public static ushort Crc16Ccitt(this byte[] bytes)
        {
            // The 256-entry lookup table is rebuilt on every call: each entry is the CRC of one
            // byte value pushed through eight polynomial steps.
            ushort[] table = new ushort[256];
            ushort initialValue = 0xffff;
            ushort temp, a;
            for (int i = 0; i < table.Length; ++i)
            {
                temp = 0;
                a = (ushort)(i << 8);
                for (int j = 0; j < 8; ++j)
                {
                    if (((temp ^ a) & 0x8000) != 0)
                    {
                        temp = (ushort)((temp << 1) ^ 0x1021);
                    }
                    else
                    {
                        temp <<= 1;
                    }
                    a <<= 1;
                }
                table[i] = temp;
            }
            ushort crc = initialValue;
            for (int i = 0; i < bytes.Length; ++i)
            {
                // Each step indexes the table with the top crc byte XORed with the next input
                // byte, then XORs that entry into the crc shifted left by eight.
                crc = (ushort)((crc << 8) ^ table[((crc >> 8) ^ (0xff & bytes[i]))]);
            }
            return crc;
        }

        /// <summary>
        /// Left-pads a string of at most ten characters with zeros to exactly ten characters;
        /// longer input returns null.
        /// </summary>
        public static string StringMPFormatter(string format)
        {

            if (format.Length <= 10)
            {
                char[] chars = format.ToCharArray();
                int len = chars.Length;
                int idx = 0;

                char[] myformat = "0000000000".ToCharArray();
                System.Text.StringBuilder value = new System.Text.StringBuilder();

                // As i counts down from 10, positions above the input length get "0" and the rest
                // take the characters in order: "123" gives seven zeros, then "123", making
                // "0000000123".
                for (int i = myformat.Length; i > 0; i--)
                {

                    if (i > len)
                    {
                        value.Append("0");
                    }
                    else
                    {
                        value.Append(chars[idx]);
                        idx++;
                    }
                }

                return value.ToString();
            }
            return null;
        }

        public static byte[] ResourceFileToBytes(string r)
        {
            // Resources are looked up in the assembly that defines this class.
            Assembly assembly = typeof(ByteArrayHelper).GetTypeInfo().Assembly;
            byte[] data = null;
            // The resource name is "Cyvito.Resources." + r. The method returns null when no
            // resource has that name.
            using (Stream stream = assembly.GetManifestResourceStream(@"Cyvito.Resources." + r))
            {
                if (stream != null)
                {
                    long length = stream.Length;
                    data = new byte[length];
                    stream.Read(data, 0, (int)length);
                }
            }
            return data;
        }
    }
}
