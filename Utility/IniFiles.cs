/*
 * Each read and each write loads the whole file again as a list of lines, and a write saves the
 * whole list back, so nothing is kept between calls. FindSection finds the header line, SectionEnd
 * finds the next header or the end of the list, and FindKey searches only the lines between them.
 * Section and key names match ignoring case and surrounding spaces.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Utility
{
	/// <summary>
	/// The instrument's INI file at ApplicationSettings.iniPathInstrument, kept in managed code with
	/// the meaning of Windows' profile functions: a missing file, section or key reads as null, a
	/// null key deletes the whole section and a null value deletes the key.
	/// </summary>
	public static class IniFiles
	{
		public static string ReadInstrumentIni(string section, string key)
		{
			List<string> lines = ReadLines();
			int start = FindSection(lines, section);
			int at = start < 0 ? -1 : FindKey(lines, start, key);
			// The value is everything after the first '=', trimmed, so "X = 10" reads "10".
			return at < 0 ? null : lines[at].Substring(lines[at].IndexOf('=') + 1).Trim();
		}

		public static void WriteInstrumentIni(string section, string key, string value)
		{
			List<string> lines = ReadLines();
			int start = FindSection(lines, section);
			// A missing section gets its header appended at the end of the file.
			if (start < 0)
			{
				start = lines.Count;
				lines.Add("[" + section + "]");
			}
			int end = SectionEnd(lines, start);
			int at = FindKey(lines, start, key);
			if (key == null)
			{
				// Removes the header and every line up to the next header.
				lines.RemoveRange(start, end - start);
			}
			else if (value == null)
			{
				if (at >= 0) lines.RemoveAt(at);
			}
			else if (at >= 0)
			{
				lines[at] = key + "=" + value;
			}
			else
			{
				// A new key goes at the end of its section, just before the next header or at the
				// end of the file.
				lines.Insert(end, key + "=" + value);
			}
			File.WriteAllLines(ApplicationSettings.iniPathInstrument, lines);
		}

		private static List<string> ReadLines()
		{
			string path = ApplicationSettings.iniPathInstrument;
			return File.Exists(path) ? File.ReadAllLines(path).ToList() : new List<string>();
		}

		private static bool IsSection(string line)
		{
			// Any line whose trimmed text begins with '[' counts as a header and ends the section
			// before it.
			return line.Trim().StartsWith("[");
		}

		private static int FindSection(List<string> lines, string section)
		{
			return lines.FindIndex(line => IsSection(line) && string.Equals(line.Trim().Trim('[', ']').Trim(), section, StringComparison.OrdinalIgnoreCase));
		}

		private static int SectionEnd(List<string> lines, int start)
		{
			int end = start + 1;
			while (end < lines.Count && !IsSection(lines[end])) end++;
			return end;
		}

		private static int FindKey(List<string> lines, int start, string key)
		{
			int end = SectionEnd(lines, start);
			for (int i = start + 1; i < end; i++)
			{
				int equals = lines[i].IndexOf('=');
				// equals > 0 skips lines that have no '=' or that begin with it. A null key never
				// matches.
				if (key != null && equals > 0 && string.Equals(lines[i].Substring(0, equals).Trim(), key, StringComparison.OrdinalIgnoreCase)) return i;
			}
			return -1;
		}
	}
}
