using UnityEngine;

/// <summary>
/// Picks the interface language: the system's when the table has it, else English.
/// </summary>
public static class Languages {
	
	public static void Init () {
		string tLanguage = Application.systemLanguage.ToString();
		
		if (System.Array.IndexOf(Localization.knownLanguages, tLanguage) == -1) {
			tLanguage = "English";
		}
		Localization.language = tLanguage;
	}
}
