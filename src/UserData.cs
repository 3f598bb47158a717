using UnityEngine;

/// <summary>
/// The player's saved progress and settings, kept in PlayerPrefs.
/// </summary>
public static class UserData {
	
	/// <summary>
	/// The game data goes into the globals first, then they and the settings are written.
	/// </summary>
	public static void Save () {
		GameData.CopyFromGameDataToGlobals();
		Data.SaveGlobals();
		PlayerPrefs.SetInt("MuteAllSound", Data.muteAllSound ? 1 : 0);
		PlayerPrefs.SetInt("HighDetails", Data.highDetails ? 1 : 0);
		PlayerPrefs.Save();
	}
	
	/// <summary>
	/// The settings come back from PlayerPrefs and the game data from the globals, which
	/// Data.GetGlobals has already laid the saved progress over.
	/// </summary>
	public static void Load () {
		Data.muteAllSound = PlayerPrefs.GetInt("MuteAllSound", 0) == 1;
		Data.highDetails = PlayerPrefs.GetInt("HighDetails", 1) == 1;
		GameData.CopyFromGlobalsToGameData();
	}
}
