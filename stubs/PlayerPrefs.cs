// Stands in for UnityEngine.PlayerPrefs: int/string values by key, kept in a text file
// (PlayerPrefs.filePath, host-settable) that is read on first use and written by Save().
// File lines: `<i|s>\t<key>\t<value>` with \\, \t, \n and \r escaped.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
	/// <summary>
	/// Only ints and strings are kept here; Unity's PlayerPrefs also stores floats through GetFloat
	/// and SetFloat.
	/// </summary>
	public static class PlayerPrefs
	{
		/// <summary>Host helper: where the values are kept.</summary>
		public static string filePath = Path.Combine(AppContext.BaseDirectory, "PlayerPrefs.txt");

		static Dictionary<string, object> s_Values;
		static string s_LoadedFrom;

		static Dictionary<string, object> Values
		{
			get
			{
				if (s_Values == null || s_LoadedFrom != filePath) Load();
				return s_Values;
			}
		}

		static void Load()
		{
			s_Values = new Dictionary<string, object>();
			s_LoadedFrom = filePath;
			if (!File.Exists(filePath)) return;
			foreach (string line in File.ReadAllLines(filePath))
			{
				string[] parts = line.Split('\t');
				if (parts.Length != 3) continue;
				string key = Unescape(parts[1]);
				string text = Unescape(parts[2]);
				switch (parts[0])
				{
					case "i": int i; if (int.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out i)) s_Values[key] = i; break;
					case "s": s_Values[key] = text; break;
				}
			}
		}

		/// <summary>
		/// Only Save writes the file here; Unity also writes the values when the application quits.
		/// </summary>
		public static void Save()
		{
			StringBuilder sb = new StringBuilder();
			foreach (KeyValuePair<string, object> kv in Values)
			{
				string type = kv.Value is int ? "i" : "s";
				string text = Convert.ToString(kv.Value, CultureInfo.InvariantCulture);
				sb.Append(type).Append('\t').Append(Escape(kv.Key)).Append('\t').Append(Escape(text)).Append('\n');
			}
			string dir = Path.GetDirectoryName(filePath);
			if (!string.IsNullOrEmpty(dir)) Directory.CreateDirectory(dir);
			File.WriteAllText(filePath, sb.ToString());
		}

		static string Escape(string s) { return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r"); }

		static string Unescape(string s)
		{
			StringBuilder sb = new StringBuilder(s.Length);
			for (int i = 0; i < s.Length; i++)
			{
				char c = s[i];
				if (c == '\\' && i + 1 < s.Length)
				{
					char n = s[++i];
					sb.Append(n == 't' ? '\t' : n == 'n' ? '\n' : n == 'r' ? '\r' : n);
				}
				else sb.Append(c);
			}
			return sb.ToString();
		}

		public static bool HasKey(string key) { return Values.ContainsKey(key); }

		/// <summary>Forgets every value (the file changes on the next Save).</summary>
		public static void DeleteAll() { Values.Clear(); }

		public static void SetInt(string key, int value) { Values[key] = value; }

		public static void SetString(string key, string value) { Values[key] = value ?? ""; }

		public static int GetInt(string key, int defaultValue = 0)
		{
			object v;
			return Values.TryGetValue(key, out v) && v is int i ? i : defaultValue;
		}
	}
}
