/*
 * Reads and writes single values in ini-style text files by scanning their lines each time, with
 * nothing cached. ReadIniData walks the file and tracks which section it is in. WriteIniData
 * rewrites the whole file, either replacing the key, inserting it into its section, or appending a
 * new section with the key. Both ignore case when matching section and key names, and both use
 * IsKey to recognise key lines.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Prironor.Common.Utilities
{
    /// <summary>Reads and writes ini files: [section] lines, each followed by key=value lines.</summary>
    public static class Util
    {
        public static string ReadIniData(string section, string key, string noText, string iniFilePath)
        {
            if (!File.Exists(iniFilePath))
            {
                return noText;
            }
            // Holds the section of the current line; it stays null until the first [header] is
            // read.
            string current = null;
            foreach (string line in File.ReadAllLines(iniFilePath).Select(l => l.Trim()))
            {
                if (line.StartsWith("[") && line.EndsWith("]"))
                {
                    current = line.Substring(1, line.Length - 2).Trim();
                }
                else if (string.Equals(current, section, StringComparison.OrdinalIgnoreCase) && IsKey(line, key))
                {
                    // The value is everything after the first '=', trimmed; for example, "Port =
                    // 8080" gives "8080".
                    return line.Substring(line.IndexOf('=') + 1).Trim();
                }
            }
            return noText;
        }

        public static void WriteIniData(string section, string key, string value, string iniFilePath)
        {
            List<string> lines = File.Exists(iniFilePath) ? File.ReadAllLines(iniFilePath).ToList() : new List<string>();
            // Header lines are trimmed before comparing, but the name inside the brackets must
            // match exactly apart from case.
            int at = lines.FindIndex(l => string.Equals(l.Trim(), "[" + section + "]", StringComparison.OrdinalIgnoreCase));
            if (at < 0)
            {
                lines.Add("[" + section + "]");
                lines.Add(key + "=" + value);
            }
            else
            {
                int i = at + 1;
                // Stops at the key or at the next header, so a new key lands inside this section
                // and never in the next one.
                while (i < lines.Count && !lines[i].Trim().StartsWith("[") && !IsKey(lines[i].Trim(), key))
                {
                    i++;
                }
                if (i < lines.Count && IsKey(lines[i].Trim(), key))
                {
                    lines[i] = key + "=" + value;
                }
                else
                {
                    // Lands just before the next header, or at the end of the file when this is
                    // the last section.
                    lines.Insert(i, key + "=" + value);
                }
            }
            File.WriteAllLines(iniFilePath, lines);
        }

        private static bool IsKey(string line, string key)
        {
            int eq = line.IndexOf('=');
            // eq > 0 rejects lines with no '=' and lines that begin with '='.
            return eq > 0 && string.Equals(line.Substring(0, eq).Trim(), key, StringComparison.OrdinalIgnoreCase);
        }
    }
}
