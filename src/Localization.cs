using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The game's texts, read once from the language file in Resources (LocalizationSerializer's
/// format). A key the file lacks is shown as itself.
/// </summary>
public static class Localization {
	private const string languageFile = "Localization/English";
	private static Dictionary<string, string> _texts;

	public static string Text(string key) {
		if (_texts == null) {
			TextAsset asset = Resources.Load(languageFile) as TextAsset;
			_texts = (asset != null) ? LocalizationSerializer.Deserialize(asset.text) : new Dictionary<string, string>();
		}
		string text;
		return (key != null && _texts.TryGetValue(key, out text)) ? text : key;
	}
}
