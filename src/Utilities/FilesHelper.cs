/*
 * Static file helpers: an open-file dialog that gives the chosen path or an empty string, the file
 * size, a CRC-32 and a SHA-256 of the whole file through CppDLL, and reading or writing a byte
 * range. Every reader loads the whole file with File.ReadAllBytes before it works on the bytes.
 */
using System;
using System.IO;
using System.Windows.Forms;
using HexTools.DLL;

namespace HexTools.Utilities
{
    class FilesHelper
    {
        /// <summary>
        /// 选择文件
        /// </summary>
        /// <returns>the chosen path, or string.Empty when cancelled</returns>
        public static string SelectFile()
        {
            // Defaults the filter to Intel HEX files, with an all-files fallback.
            return SelectFile("Hex File|*.hex|All Files|*.*");
        }

        public static string SelectFile(string filter)
        {
            using (OpenFileDialog dialog = new OpenFileDialog())
            {
                dialog.Filter = filter;
                // RestoreDirectory sets the process's current directory back after the dialog
                // closes, so relative paths used elsewhere keep resolving the same way.
                dialog.RestoreDirectory = true;
                if (dialog.ShowDialog() == DialogResult.OK)
                {
                    return dialog.FileName;
                }
            }
            return string.Empty;
        }

        public static long GetFileSize(string path)
        {
            return new FileInfo(path).Length;
        }

        public static UInt32 BinFileCrc32(string path)
        {
            byte[] data = File.ReadAllBytes(path);
            return CppDLL.Crc32Compute(data, (uint)data.Length, 0);
        }

        public static byte[] GetFileHash256(string path)
        {
            byte[] data = File.ReadAllBytes(path);
            byte[] hash = new byte[32];
            // The native call fills the caller's 32-byte buffer, which is the size of a SHA-256
            // digest.
            CppDLL.sha256_compute(data, data.Length, hash);
            return hash;
        }

        /// <summary>
        /// 读取文件中 offset 开始的 count 个字节
        /// </summary>
        /// <param name="count">0: to the end of the file</param>
        /// <returns>null when the file is shorter</returns>
        public static byte[] ReadBinaryFile(string path, int offset, int count)
        {
            byte[] data = File.ReadAllBytes(path);
            if (count == 0)
            {
                // A count of 0 becomes the rest of the file past offset; for example, a 100-byte
                // file read from offset 10 gives 90 bytes.
                count = data.Length - offset;
            }
            return UtilHelper.SplitArray(data, offset, count);
        }

        /// <summary>
        /// 写入 data 的前 length 个字节
        /// </summary>
        public static void WriteBinaryFile(byte[] data, int length, string path)
        {
            // FileMode.Create truncates an existing file, so afterwards the file holds only the
            // first length bytes.
            using (FileStream fileStream = new FileStream(path, FileMode.Create, FileAccess.Write))
            {
                fileStream.Write(data, 0, length);
            }
        }
    }
}
