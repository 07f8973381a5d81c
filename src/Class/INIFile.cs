using System;
using System.Collections.Generic;
using System.IO;

namespace FoneSign.Class
{
    /// <summary>
    /// Reads and writes one INI file: [section] lines, key=value lines under them. Read never
    /// creates the file and gives "" for a missing file, section or key. Write creates the file
    /// and the section as needed and replaces the key's value. The folder must exist.
    /// </summary>
    public class INIFile
    {
        private string g_strPath;

        public INIFile(string strPath)
        {
            g_strPath = strPath;
        }

        public string Read(string section, string key)
        {
            if (!File.Exists(g_strPath))
            {
                return "";
            }
            string[] lines = File.ReadAllLines(g_strPath);
            int iIndex = FindKey(lines, section, key);
            if (iIndex < 0)
            {
                return "";
            }
            string line = lines[iIndex];
            return line.Substring(line.IndexOf('=') + 1).Trim();
        }

        public void Write(string section, string key, string value)
        {
            List<string> lines = new List<string>();
            if (File.Exists(g_strPath))
            {
                lines.AddRange(File.ReadAllLines(g_strPath));
            }
            int iIndex = FindKey(lines.ToArray(), section, key);
            if (iIndex >= 0)
            {
                lines[iIndex] = key + "=" + value;
            }
            else
            {
                // The key goes at the end of its section, or into a new section at the end of
                // the file.
                int iSection = lines.FindIndex(l => IsSection(l, section));
                if (iSection < 0)
                {
                    lines.Add("[" + section + "]");
                    lines.Add(key + "=" + value);
                }
                else
                {
                    int iEnd = iSection + 1;
                    while (iEnd < lines.Count && !lines[iEnd].TrimStart().StartsWith("["))
                    {
                        iEnd++;
                    }
                    lines.Insert(iEnd, key + "=" + value);
                }
            }
            File.WriteAllLines(g_strPath, lines);
        }

        /// <summary>
        /// Section and key names are compared without regard to case, as Windows does.
        /// </summary>
        private static int FindKey(string[] lines, string section, string key)
        {
            bool bInSection = false;
            for (int i = 0; i < lines.Length; i++)
            {
                string line = lines[i].Trim();
                if (line.StartsWith("["))
                {
                    bInSection = IsSection(line, section);
                }
                else if (bInSection && line.Contains("=") &&
                    String.Equals(line.Substring(0, line.IndexOf('=')).Trim(), key, StringComparison.OrdinalIgnoreCase))
                {
                    return i;
                }
            }
            return -1;
        }

        private static bool IsSection(string line, string section)
        {
            return String.Equals(line.Trim(), "[" + section + "]", StringComparison.OrdinalIgnoreCase);
        }
    }
}
