using System.Collections.Generic;
using TMPro;
using UnityEngine;

/// <summary>
/// The texts of Resources/Localization.csv ("KEY,Text" a line), merged with the server's update.
/// </summary>
public class LocalizationModel : Singleton<LocalizationModel> {
	private Dictionary<string, string> texts = new Dictionary<string, string>();

	void Awake() {
		foreach (string line in ((TextAsset)Resources.Load("Localization")).text.Split('\n')) {
			int comma = line.IndexOf(',');
			if (comma > 0) {
				texts[line.Substring(0, comma)] = line.Substring(comma + 1).TrimEnd('\r');
			}
		}
	}

	/// <summary>
	/// The text for iKey, else iKey itself.
	/// </summary>
	public static string GetLocalizedString(string iKey) {
		string text;
		return instance.texts.TryGetValue(iKey, out text) ? text : iKey;
	}

	public void SetFontAndText(TextMeshPro iText, string iKey) {
		iText.text = GetLocalizedString(iKey);
	}

	public void ParseUpdateLocalizationInfoDoc() {
		foreach (KeyValuePair<string, object> entry in InfoDocsUpdater.localizationUpdate) {
			texts[entry.Key] = (string)entry.Value;
		}
	}
}
