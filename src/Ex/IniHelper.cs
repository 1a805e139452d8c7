/*
 * Reads and writes key=value pairs under [section] headers in a UTF-8 text file. Section and key
 * names match case-insensitively, and surrounding spaces are trimmed. Each call reparses the whole
 * file from disk, so nothing but the path is kept between calls, and Write rewrites the full file
 * without a byte-order mark.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace Melvenor.ScanApp.Ex
{
    /// <summary>
    /// ini 文件读写
    /// </summary>
    public class IniHelper
    {
        private readonly string iniFile;

        public IniHelper(string iniFile)
        {
            this.iniFile = iniFile;
        }

        /// <summary>
        /// 读取 [section] 下 key 的值，没有时返回空串
        /// </summary>
        public string ReadValue(string section, string key)
        {
            if (!File.Exists(iniFile))
            {
                return string.Empty;
            }
            // Holds the most recent header; lines before any header belong to no section.
            string current = null;
            foreach (string raw in File.ReadAllLines(iniFile, Encoding.UTF8))
            {
                string line = raw.Trim();
                if (line.StartsWith("[") && line.EndsWith("]"))
                {
                    current = line.Substring(1, line.Length - 2).Trim();
                }
                else if (string.Equals(current, section, StringComparison.OrdinalIgnoreCase))
                {
                    int pos = line.IndexOf('=');
                    // A line needs a non-empty key before the first '=', so lines without '=' or
                    // starting with '=' are skipped; the first matching key wins.
                    if (pos > 0 && string.Equals(line.Substring(0, pos).Trim(), key, StringComparison.OrdinalIgnoreCase))
                    {
                        return line.Substring(pos + 1).Trim();
                    }
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// 写入 [section] 下 key 的值，没有该节或键时添加
        /// </summary>
        public void Write(string section, string key, string value)
        {
            List<string> lines = File.Exists(iniFile) ? new List<string>(File.ReadAllLines(iniFile, Encoding.UTF8)) : new List<string>();
            string current = null;
            int sectionEnd = -1;
            for (int i = 0; i < lines.Count; i++)
            {
                string line = lines[i].Trim();
                if (line.StartsWith("[") && line.EndsWith("]"))
                {
                    current = line.Substring(1, line.Length - 2).Trim();
                    if (string.Equals(current, section, StringComparison.OrdinalIgnoreCase))
                    {
                        // Starts just below the header, so an empty section gets its first key
                        // right under it.
                        sectionEnd = i + 1;
                    }
                }
                else if (string.Equals(current, section, StringComparison.OrdinalIgnoreCase))
                {
                    int pos = line.IndexOf('=');
                    if (pos > 0 && string.Equals(line.Substring(0, pos).Trim(), key, StringComparison.OrdinalIgnoreCase))
                    {
                        // The matched line is replaced whole, which drops any original spacing or
                        // indentation around the key.
                        lines[i] = key + "=" + value;
                        File.WriteAllLines(iniFile, lines, new UTF8Encoding(false));
                        return;
                    }
                    if (line.Length > 0)
                    {
                        // Tracks the line after the last non-blank line in the section, so a new
                        // key goes after existing keys and before blank separator lines. With
                        // lines [A], x=1, a blank and [B], writing y=2 to A puts it right after
                        // x=1.
                        sectionEnd = i + 1;
                    }
                }
            }
            if (sectionEnd < 0)
            {
                // A missing section, or a missing file, is added at the end with the key placed
                // under it.
                lines.Add("[" + section + "]");
                sectionEnd = lines.Count;
            }
            lines.Insert(sectionEnd, key + "=" + value);
            File.WriteAllLines(iniFile, lines, new UTF8Encoding(false));
        }
    }
}
