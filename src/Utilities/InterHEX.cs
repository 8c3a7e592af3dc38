/*
 * Converts between Intel HEX text and raw bytes. ReadDataRecords checks each line, tracks the base
 * address that segment and linear address records set, and returns data records with absolute
 * addresses up to the end-of-file record. ToBin lays those records into one 0xFF-filled image, and
 * ReadDataFrom copies one window out of them. ToHexFile goes the other way: it writes a linear
 * address record whenever the upper 16 bits change, then data records built by Record.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace HexTools.Utilities
{
    /// <summary>
    /// Intel HEX 文件读写
    /// </summary>
    class InterHEX
    {
        /// <summary>
        /// Record type codes, found in byte 3 of a decoded record, after the length byte and the
        /// two offset bytes.
        /// </summary>
        const byte DataRecord = 0x00;
        const byte EndOfFileRecord = 0x01;
        const byte ExtendedSegmentAddressRecord = 0x02;
        const byte StartSegmentAddressRecord = 0x03;
        const byte ExtendedLinearAddressRecord = 0x04;
        const byte StartLinearAddressRecord = 0x05;

        /// <summary>
        /// HEX 转 BIN：从最低地址到最高地址，空隙填 0xFF
        /// </summary>
        /// <returns>false when the file cannot be read or is not valid Intel HEX</returns>
        public bool ToBin(string hexPath, string binPath)
        {
            List<KeyValuePair<uint, byte[]>> records = ReadDataRecords(hexPath);
            if (records == null || records.Count == 0)
            {
                return false;
            }
            // end is exclusive. With 2-byte records at 0x10000 and 0x10004, start is 0x10000 and
            // end is 0x10006, so the image holds 6 bytes and 0x10002 to 0x10003 stay 0xFF.
            uint start = records.Min(r => r.Key);
            uint end = records.Max(r => r.Key + (uint)r.Value.Length);
            byte[] image = Enumerable.Repeat((byte)0xFF, (int)(end - start)).ToArray();
            foreach (KeyValuePair<uint, byte[]> record in records)
            {
                // Records are copied in file order, so where two records overlap, the later one
                // wins.
                Array.Copy(record.Value, 0, image, record.Key - start, record.Value.Length);
            }
            File.WriteAllBytes(binPath, image);
            return true;
        }

        /// <summary>
        /// 将 data 写成从 address 开始的 HEX 文件
        /// </summary>
        public void ToHexFile(string path, uint address, byte[] data)
        {
            StringBuilder hex = new StringBuilder();
            // uint.MaxValue never equals an address shifted right by 16, so the first pass always
            // writes a linear address record.
            uint upperAddress = uint.MaxValue;
            int offset = 0;
            while (offset < data.Length)
            {
                uint recordAddress = address + (uint)offset;
                if ((recordAddress >> 16) != upperAddress)
                {
                    upperAddress = recordAddress >> 16;
                    hex.AppendLine(Record(ExtendedLinearAddressRecord, 0, new byte[] { (byte)(upperAddress >> 8), (byte)upperAddress }));
                }
                // a record stays inside its 64K segment
                int count = (int)Math.Min(Math.Min(16, data.Length - offset), 0x10000 - (recordAddress & 0xFFFF));
                // The ushort cast keeps the low 16 bits. For example, 20 bytes from 0x1FFF8 give a
                // first record of 8 bytes up to 0x20000, then a new linear record 0x0002 before
                // the remaining 12 bytes.
                hex.AppendLine(Record(DataRecord, (ushort)recordAddress, UtilHelper.SplitArray(data, offset, count)));
                offset += count;
            }
            hex.AppendLine(Record(EndOfFileRecord, 0, new byte[0]));
            File.WriteAllText(path, hex.ToString());
        }

        /// <summary>
        /// 读取 HEX 文件中绝对地址 address 开始的 count 个字节
        /// </summary>
        /// <returns>null when the file does not hold all of them</returns>
        public byte[] ReadDataFrom(string hexPath, uint address, int count)
        {
            List<KeyValuePair<uint, byte[]>> records = ReadDataRecords(hexPath);
            if (records == null)
            {
                return null;
            }
            byte[] data = new byte[count];
            bool[] held = new bool[count];
            foreach (KeyValuePair<uint, byte[]> record in records)
            {
                for (int i = 0; i < record.Value.Length; i++)
                {
                    // index is a long, so bytes below address come out negative instead of
                    // wrapping as a uint would.
                    long index = (long)record.Key + i - address;
                    if (index >= 0 && index < count)
                    {
                        data[index] = record.Value[i];
                        held[index] = true;
                    }
                }
            }
            // One byte that no record covers fails the whole call; a count of 0 gives an empty
            // array, because TrueForAll on an empty array is true.
            return Array.TrueForAll(held, h => h) ? data : null;
        }

        private static string Record(byte type, ushort offset, byte[] data)
        {
            byte[] record = new byte[data.Length + 5];
            record[0] = (byte)data.Length;
            record[1] = (byte)(offset >> 8);
            record[2] = (byte)offset;
            record[3] = type;
            Array.Copy(data, 0, record, 4, data.Length);
            // The checksum is the two's complement of the byte sum. For 02 00 00 04 00 01 the sum
            // is 7 and the checksum is 0xF9, so all bytes of a line add up to 0 mod 256.
            record[record.Length - 1] = (byte)(-record.Sum(b => b));
            return ":" + UtilHelper.HexArray2HexStr(record);
        }

        /// <summary>
        /// 读取数据记录（绝对地址，数据），校验每条记录
        /// </summary>
        /// <returns>null when the file cannot be read or is not valid Intel HEX (an EOF record included)</returns>
        private static List<KeyValuePair<uint, byte[]>> ReadDataRecords(string hexPath)
        {
            List<KeyValuePair<uint, byte[]>> records = new List<KeyValuePair<uint, byte[]>>();
            uint baseAddress = 0;
            try
            {
                foreach (string text in File.ReadAllLines(hexPath))
                {
                    string line = text.Trim();
                    if (line.Length == 0)
                    {
                        continue;
                    }
                    byte[] record = line[0] == ':' ? UtilHelper.HexStrToArray(line.Substring(1)) : null;
                    // A colon plus an even number of digits gives an odd line length, so an even
                    // length means a half byte. The length byte must equal the payload size, with
                    // 5 bytes added for header and checksum.
                    if (record == null || line.Length % 2 == 0 || record.Length != record[0] + 5 || (byte)record.Sum(b => b) != 0)
                    {
                        return null;
                    }
                    switch (record[3])
                    {
                        case DataRecord:
                            // The absolute address is the current base plus the big-endian 16-bit
                            // offset held in bytes 1 and 2.
                            records.Add(new KeyValuePair<uint, byte[]>(baseAddress + (uint)(record[1] << 8 | record[2]), UtilHelper.SplitArray(record, 4, record[0])));
                            break;
                        case EndOfFileRecord:
                            return records;
                        case ExtendedSegmentAddressRecord:
                            // A segment value counts 16-byte paragraphs; for example, 0x1000
                            // becomes base 0x10000.
                            baseAddress = (uint)(record[4] << 8 | record[5]) << 4;
                            break;
                        case ExtendedLinearAddressRecord:
                            // A linear value gives the upper 16 bits; for example, 0x0001 becomes
                            // base 0x10000.
                            baseAddress = (uint)(record[4] << 8 | record[5]) << 16;
                            break;
                        case StartSegmentAddressRecord:
                        case StartLinearAddressRecord:
                            break;
                        default:
                            return null;
                    }
                }
            }
            catch (Exception) // unreadable file, or a record too short for its type
            {
            }
            // Reached when the lines run out before an end-of-file record, or after an exception
            // was caught.
            return null;
        }
    }
}
