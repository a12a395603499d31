/*
 * Reads and writes single keys in an INI-style text file by loading every line, locating the key
 * with FindKey and, for a write, rewriting the whole file. FindKey is the shared lookup: it gives
 * Read and Write the key's line, and gives Write an insertion point to use when the key is absent.
 * All other lines, comments and blank lines included, are written back as they were.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace Solrerex.Common.Ini
{
    /// <summary>
    /// Ini操作类：以 [节] 与 键=值 的文本读写配置文件，其余各行保持原样。
    /// </summary>
    public class IniFile
    {
        /// <summary>
        /// 配置文件路径
        /// </summary>
        private readonly string mPath;

        /// <summary>
        /// 打开指定路径的配置文件，文件不存在时在第一次写入时创建。
        /// </summary>
        /// <param name="Path"></param>
        public IniFile(string Path)
        {
            mPath = Path;
        }

        /// <summary>
        /// 读取节中键的值，文件、节或键不存在时为空字符串。
        /// </summary>
        public string Read(string Section, string Key)
        {
            int lvInsertIndex;
            List<string> lvLines = ReadLines();
            int lvKeyIndex = FindKey(lvLines, Section, Key, out lvInsertIndex);
            if (lvKeyIndex < 0)
            {
                return "";
            }
            string lvLine = lvLines[lvKeyIndex];
            // The value is everything after the first '=' on the untrimmed line, so "Key = v"
            // yields " v".
            return lvLine.Substring(lvLine.IndexOf('=') + 1);
        }

        /// <summary>
        /// 写入节中键的值：替换已有的键，否则加到节末，节不存在时在文件末尾添加该节。
        /// </summary>
        public void Write(string Section, string Key, string Value)
        {
            int lvInsertIndex;
            List<string> lvLines = ReadLines();
            string lvEntry = Key + "=" + Value;
            int lvKeyIndex = FindKey(lvLines, Section, Key, out lvInsertIndex);
            if (lvKeyIndex >= 0)
            {
                // A replaced line is rebuilt as Key=Value, which drops any spacing or indentation
                // it had.
                lvLines[lvKeyIndex] = lvEntry;
            }
            else if (lvInsertIndex >= 0)
            {
                lvLines.Insert(lvInsertIndex, lvEntry);
            }
            else
            {
                // The new section goes at the very end, with no blank line before it.
                lvLines.Add("[" + Section + "]");
                lvLines.Add(lvEntry);
            }
            // Each write rewrites the full file and creates it if it is missing; the folder itself
            // must already exist.
            File.WriteAllLines(mPath, lvLines);
        }

        /// <summary>
        /// 读取全部行，文件不存在时为空列表；Windows 的 CRLF 行尾同样识别。
        /// </summary>
        private List<string> ReadLines()
        {
            if (!File.Exists(mPath))
            {
                return new List<string>();
            }
            return new List<string>(File.ReadAllLines(mPath));
        }

        /// <summary>
        /// 查找节中键所在的行号，找不到时为 -1；InsertIndex 为节中最后一个非空行之后的行号，节不存在时为 -1。
        /// </summary>
        private static int FindKey(List<string> Lines, string Section, string Key, out int InsertIndex)
        {
            bool lvInSection = false;
            InsertIndex = -1;
            for (int i = 0; i < Lines.Count; i++)
            {
                string lvLine = Lines[i].Trim();
                if (lvLine.StartsWith("[") && lvLine.EndsWith("]"))
                {
                    // Section names match ignoring case and surrounding spaces; each header resets
                    // the state, so the next header of another section ends the match.
                    lvInSection = string.Equals(lvLine.Substring(1, lvLine.Length - 2).Trim(), Section, StringComparison.OrdinalIgnoreCase);
                    if (lvInSection)
                    {
                        InsertIndex = i + 1;
                    }
                }
                else if (lvInSection && lvLine != "")
                {
                    // Any non-empty line inside the section, including a comment, moves the
                    // insertion point past itself, so trailing blanks stay after new keys: for
                    // "[Application]", "ClientMD5=c1", "", "[Main]" the point ends at 2, before
                    // the blank line.
                    InsertIndex = i + 1;
                    int lvEqual = lvLine.IndexOf('=');
                    // lvEqual > 0 skips lines with no '=' or a leading '='; key names also match
                    // ignoring case.
                    if (lvEqual > 0 && string.Equals(lvLine.Substring(0, lvEqual).Trim(), Key, StringComparison.OrdinalIgnoreCase))
                    {
                        return i;
                    }
                }
            }
            return -1;
        }
    }
}
