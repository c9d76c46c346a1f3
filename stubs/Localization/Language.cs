// Stands in for the localization package's Language: key=value texts per language, loaded through Resources from Languages/<code>.
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public static class Language
{
	static Dictionary<string, string> texts = new Dictionary<string, string>();

	// Lines without '=' are skipped.
	public static void SwitchLanguage(string code)
	{
		texts = new Dictionary<string, string>();
		TextAsset asset = Resources.Load<TextAsset>("Languages/" + code);
		if (asset == null)
		{
			return;
		}
		StringReader reader = new StringReader(asset.text);
		string line;
		while ((line = reader.ReadLine()) != null)
		{
			int split = line.IndexOf('=');
			if (split > 0)
			{
				texts[line.Substring(0, split).Trim()] = line.Substring(split + 1).Trim();
			}
		}
	}

	// The id itself when the language has no text for it.
	public static string Get(string id)
	{
		string text;
		if (id != null && texts.TryGetValue(id, out text))
		{
			return text;
		}
		return id;
	}
}
