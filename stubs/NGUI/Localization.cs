// Stand-in for NGUI's Localization: the strings from Resources/Localization.txt beside the program ("KEY = text" lines).
using System;
using System.Collections.Generic;
using System.IO;

public static class Localization
{
	static Dictionary<string, string> mDictionary;

	/// <summary>The text for key, or the key itself when it is unknown.</summary>
	public static string Get(string key)
	{
		if (mDictionary == null) Load();
		string text;
		return mDictionary.TryGetValue(key, out text) ? text : key;
	}

	static void Load()
	{
		mDictionary = new Dictionary<string, string>();
		string path = Path.Combine(AppContext.BaseDirectory, "Resources", "Localization.txt");
		if (!File.Exists(path)) return;
		foreach (string line in File.ReadAllLines(path))
		{
			string trimmed = line.Trim();
			int equals = trimmed.IndexOf('=');
			if (trimmed.Length == 0 || trimmed.StartsWith("//") || equals < 0) continue;
			mDictionary[trimmed.Substring(0, equals).Trim()] = trimmed.Substring(equals + 1).Trim().Replace("\\n", "\n");
		}
	}
}
