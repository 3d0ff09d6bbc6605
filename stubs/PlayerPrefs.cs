// Stand-in for the Unity engine's PlayerPrefs: int and string values kept in one text file the host names (one key a line).
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		static Dictionary<string, object> _values = new Dictionary<string, object>();
		static string _file;

		// Lines are "type<TAB>key<TAB>value" with type i or s; backslash, tab and line breaks are escaped.
		public static void UseFile(string path)
		{
			// UseFile has no Unity counterpart; in this stub it discards every value in memory and
			// reloads from the file, dropping malformed lines and i lines whose value is not an
			// integer.
			_file = path;
			_values.Clear();
			if (!File.Exists(path)) return;
			foreach (string line in File.ReadAllLines(path))
			{
				string[] p = line.Split('\t');
				if (p.Length != 3) continue;
				string key = Unescape(p[1]), v = Unescape(p[2]);
				int i;
				if (p[0] == "i" && int.TryParse(v, NumberStyles.Integer, CultureInfo.InvariantCulture, out i)) _values[key] = i;
				else if (p[0] == "s") _values[key] = v;
			}
		}

		/// <summary>
		/// Writes nothing until UseFile has named a file.
		/// </summary>
		public static void Save()
		{
			if (_file == null) return;
			StringBuilder sb = new StringBuilder();
			foreach (KeyValuePair<string, object> kv in _values)
			{
				string type = kv.Value is int ? "i" : "s";
				string v = string.Format(CultureInfo.InvariantCulture, "{0}", kv.Value);
				sb.Append(type).Append('\t').Append(Escape(kv.Key)).Append('\t').Append(Escape(v)).Append('\n');
			}
			File.WriteAllText(_file, sb.ToString());
		}

		public static bool HasKey(string key) { return _values.ContainsKey(key); }
		public static int GetInt(string key, int defaultValue = 0) { object o; return _values.TryGetValue(key, out o) && o is int ? (int)o : defaultValue; }
		public static string GetString(string key, string defaultValue = "") { object o; return _values.TryGetValue(key, out o) && o is string ? (string)o : defaultValue; }
		public static void SetInt(string key, int value) { _values[key] = value; }
		public static void SetString(string key, string value) { _values[key] = value ?? ""; }

		static string Escape(string s) { return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r"); }
		static string Unescape(string s)
		{
			StringBuilder sb = new StringBuilder();
			for (int i = 0; i < s.Length; i++)
			{
				char c = s[i];
				if (c == '\\' && i + 1 < s.Length) { c = s[++i]; c = c == 't' ? '\t' : c == 'n' ? '\n' : c == 'r' ? '\r' : c; }
				sb.Append(c);
			}
			return sb.ToString();
		}
	}
}
