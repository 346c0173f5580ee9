using System.Collections.Generic;
using UnityEngine;

namespace Priralin
{
	/// <summary>
	/// Named sheets of key/value cells, read from a text resource: a "[Sheet]" line opens a sheet
	/// and each "Key=Value" line under it sets a cell. Blank lines and lines starting with # are
	/// skipped.
	/// </summary>
	public class Spreadsheet
	{
		Dictionary<string, Dictionary<string, string>> sheets = new Dictionary<string, Dictionary<string, string>>();

		public Spreadsheet(string resourcePath)
		{
			TextAsset t = Resources.Load(resourcePath) as TextAsset;
			if (t == null)
			{
				Debug.LogError("Could not load spreadsheet " + resourcePath);
				return;
			}
			Dictionary<string, string> sheet = null;
			foreach (string raw in t.text.Split('\n'))
			{
				string line = raw.Trim();
				if (line.Length == 0 || line.StartsWith("#"))
					continue;
				if (line.StartsWith("[") && line.EndsWith("]"))
				{
					sheet = new Dictionary<string, string>();
					sheets[line.Substring(1, line.Length - 2)] = sheet;
				}
				else if (sheet != null && line.Contains("="))
				{
					int eq = line.IndexOf('=');
					sheet[line.Substring(0, eq).Trim()] = line.Substring(eq + 1).Trim();
				}
			}
		}

		public string GetString(string sheet, string key, string def)
		{
			Dictionary<string, string> s;
			string v;
			if (sheets.TryGetValue(sheet, out s) && s.TryGetValue(key, out v))
				return v;
			return def;
		}

		/// <summary>
		/// def where the cell is missing or not a whole number.
		/// </summary>
		public int GetInt(string sheet, string key, int def)
		{
			int v;
			return int.TryParse(GetString(sheet, key, null), out v) ? v : def;
		}
	}
}
