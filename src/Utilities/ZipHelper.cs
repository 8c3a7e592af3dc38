/*
 * Creates and extracts zip archives with SharpZipLib. The two ZipFiles overloads stream each
 * source file into a new archive: one walks a directory tree and keeps relative paths, the other
 * reduces a list of files to their bare names. The two UnZipFiles overloads read entries in order
 * and map each entry's folder under the target directory. They skip any entry whose resolved path
 * falls outside it, checked by IsInsideDirectory, and copy the entry data out in 2048-byte chunks;
 * the second also returns the paths it wrote.
 */
using System;
using System.Collections.Generic;
using System.IO;
using ICSharpCode.SharpZipLib.Zip;

namespace HexTools.Utilities
{
    class ZipHelper
    {
        /// <summary>
        /// Zip all files in a directory
        /// </summary>
        /// <param name="topDirectoryName">top directory name</param>
        /// <param name="zippedFileName">ziped file name</param>
        /// <param name="compressionLevel">compression level</param>
        /// <param name="password">password</param>
        /// <param name="comment">ziped file comment</param>
        public static void ZipFiles(string topDirectoryName, string zippedFileName, int compressionLevel, string password, string comment)
        {
            // FileMode.Create replaces any existing archive, and disposing the zip stream at the
            // end of the using block finishes the archive.
            using (ZipOutputStream zipOutputStream = new ZipOutputStream(File.Open(zippedFileName, FileMode.Create)))
            {
                // A level of 0 skips SetLevel and leaves the library's default level in place
                // rather than storing data uncompressed.
                if (compressionLevel != 0)
                {
                    zipOutputStream.SetLevel(compressionLevel);
                }
                // A null or empty password leaves the entries unencrypted.
                if (!String.IsNullOrEmpty(password))
                {
                    zipOutputStream.Password = password;
                }
                if (!String.IsNullOrEmpty(comment))
                {
                    zipOutputStream.SetComment(comment);
                }

                // Only *.jpg files are collected, from the directory and all its subdirectories.
                string[] rawFiles = Directory.GetFiles(topDirectoryName, "*.jpg", SearchOption.AllDirectories);
                foreach (string rawFile in rawFiles)
                {
                    // Skips any path deleted between the listing and the read.
                    if (File.Exists(rawFile))
                    {
                        FileInfo fileInfo = new FileInfo(rawFile);
                        FileStream fileStream = File.OpenRead(fileInfo.FullName);
                        // Each file is read whole into memory before it is written as one entry.
                        byte[] buffer = new byte[fileStream.Length];
                        fileStream.Read(buffer, 0, buffer.Length);
                        // The entry name is the path relative to topDirectoryName. CleanName turns
                        // backslashes into forward slashes and drops the leading one, so
                        // C:\pics\a\b.jpg under C:\pics becomes a/b.jpg.
                        ZipEntry zipEntry = new ZipEntry(ZipEntry.CleanName(rawFile.Substring(topDirectoryName.Length)));

                        zipOutputStream.PutNextEntry(zipEntry);
                        zipOutputStream.Write(buffer, 0, buffer.Length);
                        fileStream.Close();
                    }
                }
            }
        }

        /// <summary>
        /// Zip files into ziped file
        /// </summary>
        /// <param name="rawFiles">rawFile collection contains all the rawFile's full name </param>
        /// <param name="zippedFileName">ziped file name</param>
        /// <param name="compressionLevel">compression level</param>
        /// <param name="comment">ziped file comment</param>
        public static void ZipFiles(List<string> rawFiles, string zippedFileName, int compressionLevel, string comment)
        {
            // Same steps as the directory overload, but with no password and with an explicit list
            // of files.
            using (ZipOutputStream zipOutputStream = new ZipOutputStream(File.Open(zippedFileName, FileMode.Create)))
            {
                if (compressionLevel != 0)
                {
                    zipOutputStream.SetLevel(compressionLevel);
                }
                if (!String.IsNullOrEmpty(comment))
                {
                    zipOutputStream.SetComment(comment);
                }

                foreach (string rawFile in rawFiles)
                {
                    FileInfo fileInfo = new FileInfo(rawFile);
                    FileStream fileStream = File.OpenRead(fileInfo.FullName);
                    byte[] buffer = new byte[fileStream.Length];
                    fileStream.Read(buffer, 0, buffer.Length);
                    // Only the bare file name is kept, so two inputs with the same name in
                    // different folders produce two entries with that same name.
                    ZipEntry zipEntry = new ZipEntry(fileInfo.Name);

                    zipOutputStream.PutNextEntry(zipEntry);
                    zipOutputStream.Write(buffer, 0, buffer.Length);
                    fileStream.Close();
                }
            }
        }

        /// <summary>
        /// unzip a ziped file into a directory
        /// </summary>
        /// <param name="zippedFileName">ziped file name</param>
        /// <param name="unZipDirectory">directory that destination files goes into</param>
        /// <param name="password">password</param>
        public static void UnZipFiles(string zippedFileName, string unZipDirectory, string password)
        {
            // Trailing separators are removed so the joins below add exactly one backslash.
            unZipDirectory = unZipDirectory.TrimEnd('\\', '/');
            using (ZipInputStream zipInputStream = new ZipInputStream(File.Open(zippedFileName, FileMode.Open)))
            {
                if (!String.IsNullOrEmpty(password))
                {
                    zipInputStream.Password = password;
                }
                ZipEntry zipEntry = null;
                // GetNextEntry positions the stream at this entry's data, which the Read loop
                // below consumes before the next entry is fetched.
                while ((zipEntry = zipInputStream.GetNextEntry()) != null)
                {
                    // create directory
                    String directoryName = unZipDirectory;
                    // For a top-level entry the folder part is empty and the file lands directly
                    // in the target directory.
                    String folderName = Path.GetDirectoryName(zipEntry.Name);
                    String fileName = Path.GetFileName(zipEntry.Name);
                    // Dots in folder names become '$', so a folder named v1.2 is written as v1$2
                    // and a .. segment becomes $$. Dots in file names are kept.
                    folderName = folderName.Replace(".", "$");

                    directoryName += @"\" + folderName;

                    // An entry whose combined path resolves outside the target directory is
                    // skipped without an error.
                    if (!IsInsideDirectory(unZipDirectory, Path.Combine(directoryName, fileName)))
                    {
                        continue;
                    }

                    // A directory-only entry has an empty file name, so for it only the folder is
                    // created.
                    if (!Directory.Exists(directoryName))
                    {
                        Directory.CreateDirectory(directoryName);
                    }
                    if (!String.IsNullOrEmpty(fileName))
                    {
                        using (FileStream fileStream = File.Create(Path.Combine(directoryName, fileName)))
                        {
                            int readLength = 2048;
                            byte[] buffer = new byte[2048];

                            // Read returns 0 at the end of the current entry, which ends the copy.
                            while (true)
                            {
                                readLength = zipInputStream.Read(buffer, 0, buffer.Length);
                                if (readLength > 0)
                                {
                                    fileStream.Write(buffer, 0, readLength);
                                }
                                else
                                {
                                    break;
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// unzip a ziped file into a directory
        /// </summary>
        /// <param name="zippedFileName">ziped file name</param>
        /// <param name="unZipDirectory">directory that destination files goes into</param>
        /// <returns>FullName List of the Unziped Files.</returns>
        public static List<string> UnZipFiles(string zippedFileName, string unZipDirectory)
        {
            // Collects the full path of each file written, in archive order.
            List<String> rawFiles = new List<string>();

            unZipDirectory = unZipDirectory.TrimEnd('\\', '/');
            using (ZipInputStream zipInputStream = new ZipInputStream(File.Open(zippedFileName, FileMode.Open)))
            {
                ZipEntry zipEntry = null;
                while ((zipEntry = zipInputStream.GetNextEntry()) != null)
                {
                    // create directory
                    String directoryName = unZipDirectory;
                    String folderName = Path.GetDirectoryName(zipEntry.Name);
                    String fileName = Path.GetFileName(zipEntry.Name);
                    folderName = folderName.Replace(".", "$");

                    directoryName += @"\" + folderName;

                    if (!IsInsideDirectory(unZipDirectory, Path.Combine(directoryName, fileName)))
                    {
                        continue;
                    }

                    if (!Directory.Exists(directoryName))
                    {
                        Directory.CreateDirectory(directoryName);
                    }
                    if (!String.IsNullOrEmpty(fileName))
                    {
                        // The path is added before the file is written; if writing throws, the
                        // exception propagates and no list is returned.
                        rawFiles.Add(Path.Combine(directoryName, fileName));
                        using (FileStream fileStream = File.Create(Path.Combine(directoryName, fileName)))
                        {
                            int readLength = 2048;
                            byte[] buffer = new byte[2048];

                            while (true)
                            {
                                readLength = zipInputStream.Read(buffer, 0, buffer.Length);
                                if (readLength > 0)
                                {
                                    fileStream.Write(buffer, 0, readLength);
                                }
                                else
                                {
                                    break;
                                }
                            }
                        }
                    }
                }
            }
            return rawFiles;
        }

        /// <summary>
        /// Both paths are normalised with GetFullPath and compared case-insensitively. The
        /// backslash appended to root keeps a sibling such as C:\out2\f from matching C:\out.
        /// </summary>
        private static bool IsInsideDirectory(string baseDirectory, string path)
        {
            string root = Path.GetFullPath(baseDirectory + @"\");
            string full = Path.GetFullPath(path);
            return full.StartsWith(root, StringComparison.OrdinalIgnoreCase);
        }
    }
}
