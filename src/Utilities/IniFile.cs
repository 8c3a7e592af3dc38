using System;
using System.Collections.Generic;
using System.IO;

namespace HexTools.Utilities
{
    /// <summary>
    /// INI 文件读写（托管实现）
    /// </summary>
    class IniFile
    {
        /// <returns>the key's value; def, or string.Empty, when it is absent</returns>
        public static string ReadIniData(string section, string key, string def, string path)
        {
            if (File.Exists(path))
            {
                string[] lines = File.ReadAllLines(path);
                int sectionEnd;
                int index = FindKey(lines, section, key, out sectionEnd);
                if (index >= 0)
                {
                    return lines[index].Substring(lines[index].IndexOf('=') + 1).Trim();
                }
            }
            return def ?? string.Empty;
        }

        /// <returns>0 when the key is absent or not a number</returns>
        public static uint uReadIniData(string section, string key, string def, string path)
        {
            uint value;
            return uint.TryParse(ReadIniData(section, key, def, path), out value) ? value : 0;
        }

        /// <returns>the bytes of a hex string, or null when the key is absent or not hex</returns>
        public static byte[] arReadIniData(string section, string key, string def, string path)
        {
            string value = ReadIniData(section, key, def, path);
            return value.Length == 0 ? null : UtilHelper.HexStrToArray(value);
        }

        /// <summary>
        /// 写入键值：替换已有的键，或加到它的节中，节不存在时一并添加
        /// </summary>
        public static void WriteIniData(string section, string key, string value, string path)
        {
            List<string> lines = new List<string>(File.Exists(path) ? File.ReadAllLines(path) : new string[0]);
            string line = key + "=" + value;
            int sectionEnd;
            int index = FindKey(lines, section, key, out sectionEnd);
            if (index >= 0)
            {
                lines[index] = line;
            }
            else if (sectionEnd >= 0)
            {
                lines.Insert(sectionEnd, line);
            }
            else
            {
                lines.Add("[" + section + "]");
                lines.Add(line);
            }
            File.WriteAllLines(path, lines);
        }

        /// <returns>the index of the key's line in the section, or -1</returns>
        /// <param name="sectionEnd">the index after the section's last entry, -1 when there is no such section</param>
        private static int FindKey(IList<string> lines, string section, string key, out int sectionEnd)
        {
            sectionEnd = -1;
            bool inSection = false;
            for (int i = 0; i < lines.Count; i++)
            {
                string line = lines[i].Trim();
                if (line.StartsWith("[") && line.EndsWith("]"))
                {
                    if (inSection)
                    {
                        break;
                    }
                    inSection = string.Equals(line.Substring(1, line.Length - 2).Trim(), section, StringComparison.OrdinalIgnoreCase);
                    if (inSection)
                    {
                        sectionEnd = i + 1;
                    }
                }
                else if (inSection && line.Length > 0)
                {
                    int equal = line.IndexOf('=');
                    if (equal > 0 && string.Equals(line.Substring(0, equal).Trim(), key, StringComparison.OrdinalIgnoreCase))
                    {
                        return i;
                    }
                    sectionEnd = i + 1;
                }
            }
            return -1;
        }
    }
}
