using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace CommonUtility
{
    /// <summary>
    /// Reads and writes INI files in managed code. Section and key names match without regard to
    /// case and surrounding whitespace; lines starting with ';' or '#' are comments.
    /// </summary>
    public static class IniFileUtility
    {
        /// <summary>
        /// Returns the value of key in section, trimmed, or an empty string when the file, the
        /// section or the key is missing.
        /// </summary>
        public static string GetPrivateProfileString(string section, string key, string filePath)
        {
            if (!File.Exists(filePath))
            {
                return "";
            }

            string currentSection = null;
            foreach (string line in File.ReadAllLines(filePath, Encoding.Default))
            {
                string name = GetSectionName(line);
                if (name != null)
                {
                    currentSection = name;
                }
                else if (IsSame(currentSection, section) && IsSame(GetKeyName(line), key))
                {
                    return line.Substring(line.IndexOf('=') + 1).Trim();
                }
            }
            return "";
        }

        /// <summary>
        /// Sets key in section to value: the key's line is replaced in place, a missing key is
        /// added at the end of its section and a missing section at the end of the file. Every
        /// other line is kept. Returns false when the file can't be read or written.
        /// </summary>
        public static bool WritePrivateProfileString(string section, string key, string value, string filePath)
        {
            try
            {
                var lines = File.Exists(filePath) ? new List<string>(File.ReadAllLines(filePath, Encoding.Default)) : new List<string>();
                string entry = key + "=" + value;
                string currentSection = null;
                int sectionEnd = -1;
                int found = -1;
                for (int i = 0; i < lines.Count && found < 0; i++)
                {
                    string name = GetSectionName(lines[i]);
                    if (name != null)
                    {
                        currentSection = name;
                        if (IsSame(name, section))
                        {
                            sectionEnd = i + 1;
                        }
                    }
                    else if (IsSame(currentSection, section))
                    {
                        if (IsSame(GetKeyName(lines[i]), key))
                        {
                            found = i;
                        }
                        else if (lines[i].Trim().Length > 0)
                        {
                            // The section ends after its last non-blank line.
                            sectionEnd = i + 1;
                        }
                    }
                }

                if (found >= 0)
                {
                    lines[found] = entry;
                }
                else if (sectionEnd >= 0)
                {
                    lines.Insert(sectionEnd, entry);
                }
                else
                {
                    lines.Add("[" + section + "]");
                    lines.Add(entry);
                }

                // GetBytes writes no byte-order mark.
                File.WriteAllBytes(filePath, Encoding.Default.GetBytes(string.Join("\r\n", lines) + "\r\n"));
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Returns the name inside "[...]", trimmed, or null when the line is no section header.
        /// </summary>
        private static string GetSectionName(string line)
        {
            string text = line.Trim();
            if (text.StartsWith("[") && text.EndsWith("]"))
            {
                return text.Substring(1, text.Length - 2).Trim();
            }
            return null;
        }

        /// <summary>
        /// Returns the trimmed text before '=', or null for comments and lines without '='.
        /// </summary>
        private static string GetKeyName(string line)
        {
            string text = line.Trim();
            int index = text.IndexOf('=');
            if (index < 0 || text.StartsWith(";") || text.StartsWith("#"))
            {
                return null;
            }
            return text.Substring(0, index).Trim();
        }

        private static bool IsSame(string name, string wanted)
        {
            return name != null && string.Equals(name, wanted.Trim(), StringComparison.OrdinalIgnoreCase);
        }
    }
}
