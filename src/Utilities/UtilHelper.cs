/*
 * Static helpers that convert between numbers, version strings, hex text and byte arrays, plus
 * random bytes and path building. Multi-byte values are little-endian throughout, while version
 * numbers pack four dotted parts with the most significant byte first. Several parsers return a
 * fallback value such as null, 0 or UInt32.MaxValue instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Security.Cryptography;

namespace HexTools.Utilities
{
    class UtilHelper
    {
        public static string Uint32ToVersion(uint ver)
        {
            string temp = ((ver >> 24) & 0xFF).ToString() + ".";
            temp += ((ver >> 16) & 0xFF).ToString() + ".";
            temp += ((ver >> 8) & 0xFF).ToString() + ".";
            temp += (ver & 0xFF).ToString();

            return temp;
        }

        /// <summary>
        /// Replaces everything after the last backslash with filename: C:\a\b.hex with c.zip gives
        /// C:\a\c.zip. With no backslash, pos is 0 and only filename is returned.
        /// </summary>
        public static string PathWithName(string path, string filename)
        {
            int pos = path.LastIndexOf("\\") + 1;
            string str = path.Remove(pos, path.Length - pos);
            str += filename;
            return str;
        }

        public static byte[] StrToByteArray(string s)
        {
            return Encoding.UTF8.GetBytes(s);
        }

        /// <summary>
        /// Spaces are stripped, then each pair of characters is parsed as one byte, so "0A 1b"
        /// gives 0x0A, 0x1B. An odd trailing character is dropped, and any non-hex pair makes the
        /// catch return null.
        /// </summary>
        public static byte[] HexStrToArray(string s)
        {
            try
            {
                string strTemp = s.Replace(" ", "");

                byte[] b = new byte[strTemp.Length / 2];

                for (int i = 0; i < strTemp.Length / 2; i++)
                {
                    b[i] = Convert.ToByte(strTemp.Substring(i*2,2),16);
                }

                return b;
            }
            catch
            {
                return null;
            }
        }

        public static string HexArray2Str(byte[] array)
        {
            if (array == null) return string.Empty;

            StringBuilder text = new StringBuilder();

            foreach (byte x in array)
            {
                text.Append(string.Format("0x{0:X2},", x));
            }
            // Drops the trailing comma, so {0x0A, 0xFF} prints as 0x0A,0xFF; an empty array gives
            // an empty string.
            if (text.Length > 0)
                text.Remove(text.Length - 1, 1);

            return text.ToString();
        }

        /// <summary>
        /// No separators between bytes: {0x0A, 0xFF} gives 0AFF.
        /// </summary>
        public static string HexArray2HexStr(byte[] array)
        {
            if (array == null) return string.Empty;

            StringBuilder text = new StringBuilder();

            foreach (byte x in array)
            {
                text.Append(string.Format("{0:X2}", x));
            }

            return text.ToString();
        }

        /// <summary>
        /// Fills count bytes from the platform's cryptographic random generator.
        /// </summary>
        public static byte[] RandomSeed(int count)
        {
            byte[] seed = new byte[count];
            using (RNGCryptoServiceProvider rand = new RNGCryptoServiceProvider())
            {
                rand.GetBytes(seed);
            }

            return seed;
        }

        /// <summary>
        /// Little-endian: {0x34, 0x12} at offset 0 gives 0x1234. If offset+1 is past the end, the
        /// catch keeps the low byte already read; if offset itself is out of range, the result is
        /// 0.
        /// </summary>
        public static ushort BytesToUshort(byte[] data, int offset)
        {
            ushort temp = 0;
            try
            {
                temp = data[offset];
                temp |= (ushort)(data[offset + 1] << 8);
            }
            catch
            {
            }

            return temp;
        }

        /// <summary>
        /// Same pattern for four bytes: any bytes read before an out-of-range index stay in the
        /// result.
        /// </summary>
        public static uint BytesToU32(byte[] data, int offset)
        {
            uint temp = 0;
            try
            {
                temp = data[offset];
                temp |= ((uint)data[offset + 1]) << 8;
                temp |= ((uint)data[offset + 2]) << 16;
                temp |= ((uint)data[offset + 3]) << 24;
            }
            catch
            {
            }
            return temp;
        }

        /// <summary>
        /// Parses hex text; invalid or overflowing input returns 0, which can't be told apart from
        /// "0".
        /// </summary>
        public static uint StrToU32(string text)
        {
            try
            {
                return Convert.ToUInt32(text , 16);
            }
            catch
            {
                return 0;
            }
        }

        /// <summary>
        /// Accepts 1 to 8 hex digits with no prefix, an input StrToU32 can always parse without
        /// overflow.
        /// </summary>
        public static bool CheckHexIsValid(string hexStr)
        {
            if ((hexStr.Length > 8) || (hexStr.Length == 0)) return false;
            foreach (char c in hexStr.ToCharArray())
            {
                if (!(((c >= '0') && (c <= '9')) ||
                    ((c >= 'a') && (c <= 'f')) ||
                    ((c >= 'A') && (c <= 'F'))))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        ///   unsigned char  ->  char
        /// </summary>
        public static int ByteToInt(byte temp)
        {
            // Reads the byte as two's complement by negating its magnitude: 0xFF gives ~0xFF+1 =
            // 1, so the result is -1, while 0x80 wraps back to 128 when cast and gives -128.
            if ((temp & 0x80) > 0)
            {
                temp = (byte)(~temp + 1);
                return temp * (-1);
            }
            else
            {
                return temp;
            }
        }

        public static uint VersionStringToUInt32(string str)
        {
            string[] strs = str.Split('.');
            if (strs.Length != 4)
                return 0;

            uint ver = 0;

            try
            {
                ver = (uint)Convert.ToByte(strs[0]) << 24;
                ver += (uint)Convert.ToByte(strs[1]) << 16;
                ver += (uint)Convert.ToByte(strs[2]) << 8;
                ver += Convert.ToByte(strs[3]);
            }
            catch
            {
                ver = UInt32.MaxValue;
            }

            return ver;
        }

        /// <summary>
        /// Encodes a uint32 value in little endian format to the provided offset in a byte array.
        /// </summary>
        /// <param name="u32">The value to encode.</param>
        /// <param name="data">The buffer to add the value to.</param>
        /// <param name="offset">Index in buffer to where the value should be added.</param>
        /// <returns>The offset of the next data.</returns>
        public static Int32 UInt32Encode(UInt32 u32, Byte[] data, Int32 offset)
        {
            data[offset] = (Byte)(u32 & 0xFF);
            data[offset + 1] = (Byte)((u32 >> 8) & 0xFF);
            data[offset + 2] = (Byte)((u32 >> 16) & 0xFF);
            data[offset + 3] = (Byte)((u32 >> 24) & 0xFF);
            return (offset + 4);
        }

        /// <summary>
        /// Encodes a uint32 value in little endian format into a new 4-byte array.
        /// </summary>
        /// <param name="u32">The value to encode.</param>
        /// <returns>The encoded bytes.</returns>
        public static Byte[] UInt32Encode(UInt32 u32)
        {
            Byte[] data = new byte[4];
            data[0] = (Byte)(u32 & 0xFF);
            data[1] = (Byte)((u32 >> 8) & 0xFF);
            data[2] = (Byte)((u32 >> 16) & 0xFF);
            data[3] = (Byte)((u32 >> 24) & 0xFF);
            return data;
        }

        /// <summary>
        /// Returns null when the requested range runs past the end of srcArray.
        /// </summary>
        public static byte[] SplitArray(byte[] srcArray, int startIndex, int count)
        {
            if (startIndex + count > srcArray.Length) return null;

            byte[] tmpArray = new byte[count];
            Array.Copy(srcArray, startIndex, tmpArray, 0, count);

            return tmpArray;
        }
    }
}
