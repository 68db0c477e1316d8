// Stand-in for Unity's PlayerPrefs (UnityEngine): ints and strings kept in a plain text file, one "key<TAB>s|i<TAB>value" line each.
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
	/// <summary>
	/// Keeps ints and strings in a dictionary that is loaded from the text file at path on first
	/// use and written back whole by Save.
	/// </summary>
	public static class PlayerPrefs
	{
		public static string path = "PlayerPrefs.txt";
		static Dictionary<string, object> prefs;

		static Dictionary<string, object> Prefs()
		{
			if (prefs == null)
			{
				prefs = new Dictionary<string, object>();
				if (File.Exists(path))
				{
					foreach (string line in File.ReadAllText(path).Split('\n'))
					{
						string[] parts = line.Split('\t');
						if (parts.Length != 3)
							continue;
						string value = Unescape(parts[2]);
						if (parts[1] == "i")
							prefs[Unescape(parts[0])] = int.Parse(value, System.Globalization.CultureInfo.InvariantCulture);
						else
							prefs[Unescape(parts[0])] = value;
					}
				}
			}
			return prefs;
		}

		public static string GetString(string key) { return GetString(key, ""); }
		public static string GetString(string key, string defaultValue)
		{
			object value;
			return Prefs().TryGetValue(key, out value) && value is string ? (string)value : defaultValue;
		}

		public static int GetInt(string key) { return GetInt(key, 0); }
		public static int GetInt(string key, int defaultValue)
		{
			object value;
			return Prefs().TryGetValue(key, out value) && value is int ? (int)value : defaultValue;
		}

		public static void SetString(string key, string value) { Prefs()[key] = value ?? ""; }
		public static void SetInt(string key, int value) { Prefs()[key] = value; }
		public static bool HasKey(string key) { return Prefs().ContainsKey(key); }

		public static void DeleteAll()
		{
			Prefs().Clear();
			Save();
		}

		/// <summary>
		/// Values reach the file only here or through DeleteAll, whereas Unity also writes
		/// preferences to disk when the application quits.
		/// </summary>
		public static void Save()
		{
			StringBuilder text = new StringBuilder();
			foreach (KeyValuePair<string, object> pair in Prefs())
			{
				string value = pair.Value is int ? ((int)pair.Value).ToString(System.Globalization.CultureInfo.InvariantCulture) : (string)pair.Value;
				text.Append(Escape(pair.Key)).Append('\t').Append(pair.Value is int ? "i" : "s").Append('\t').Append(Escape(value)).Append('\n');
			}
			File.WriteAllText(path, text.ToString());
		}

		static string Escape(string s) { return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n"); }

		static string Unescape(string s)
		{
			StringBuilder result = new StringBuilder();
			for (int i = 0; i < s.Length; i++)
			{
				char c = s[i];
				if (c == '\\' && i + 1 < s.Length)
				{
					c = s[++i];
					c = c == 't' ? '\t' : c == 'n' ? '\n' : c;
				}
				result.Append(c);
			}
			return result.ToString();
		}
	}
}
