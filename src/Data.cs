/*
 * Holds the scripts' shared flags and names and loads the XML data trees from Resources when the
 * class is first used. ReadNode turns d, l and v elements into DicEntry nodes and WriteNode turns
 * them back. GetGlobals rebuilds the globals from the shipped file with the PlayerPrefs copy laid
 * over it and keeps the result; SaveGlobals writes only that result's progress keys, so GetGlobals
 * must run first.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Xml.Linq;
using UnityEngine;

/// <summary>
/// The run-time flags and names the scripts share, the game data (Shared) and the saved-progress
/// tree (Globals). Both trees are read from the XML files in Resources/Data: d is a dictionary, l a
/// list and v a value, named by k and holding s, i, f or b.
/// </summary>
public static class Data {
	
	//State
	public static bool pause = false;
	public static bool muteAllSound = false;
	public static bool sfx = true;
	public static bool music = true;
	public static bool highDetails = true;
	public static bool pausingAllowed = false;
	public static bool retried = false;
	public static bool skipToTracks = false;
	
	//Names
	public static string platform = Application.platform == RuntimePlatform.Android ? "Android" : "PC";
	public static string scene = "Menu";
	public static string track = string.Empty;
	public static string kartPlayerOne = string.Empty;
	public static string kartPlayerTwo = string.Empty;
	public static List<BundleEntry> requiredBundles = new List<BundleEntry>();
	
	//Game data
	public static Dictionary<string,DataValue> Shared = ReadShared();
	
	//Settings, from the shipped globals
	private static Dictionary<string,DicEntry> pSettings = ReadTree(ResourceText("Data/Globals")).d;
	/// <summary>
	/// Static fields are initialized in textual order, so pSettings must stay above these; a key
	/// missing from the globals makes the indexer throw and the type fail to initialize.
	/// </summary>
	public static string branding = pSettings["Branding"].s;
	public static bool splash = pSettings["Splash"].b;
	public static bool clickLinks = pSettings["ClickLinks"].b;
	public static bool cheats = pSettings["Cheats"].b;
	public static bool ovr = pSettings["Ovr"].b;
	
	//Entries of the globals that the game changes and saves
	private static readonly string[] pProgressKeys = { "Difficulty", "Stars", "UnlockedCharacters", "UnlockedTracks", "FinishedFirstTracks", "SetTrackRecords", "NewTracks", "NewCharacters", "WonTracks", "NumPlays", "TrackRecords", "TrackFinishPositions", "MedalProgression" };
	/// <summary>
	/// Stays null until GetGlobals runs; a save before that stores an empty d element.
	/// </summary>
	private static Dictionary<string,DicEntry> pGlobals = null;
	
	/// <summary>
	/// The shipped globals with what was saved laid over them, read afresh.
	/// </summary>
	public static Dictionary<string,DicEntry> GetGlobals () {
		// Read afresh each call, so edits to a dictionary returned earlier are lost to
		// SaveGlobals, which only sees this one.
		pGlobals = ReadTree(ResourceText("Data/Globals")).d;
		
		string tSaved = PlayerPrefs.GetString("Globals", string.Empty);
		if (tSaved != string.Empty) {
			// Laid over by top-level key only: a saved Stars node replaces the shipped one whole,
			// and saved keys the shipped file lacks are added.
			foreach (KeyValuePair<string,DicEntry> tEntry in ReadTree(tSaved).d) {
				pGlobals[tEntry.Key] = tEntry.Value;
			}
		}
		return pGlobals;
	}
	
	/// <summary>
	/// Puts the progress entries of the globals last given out into PlayerPrefs.
	/// </summary>
	public static void SaveGlobals () {
		XElement tRoot = new XElement("d");
		foreach (string tKey in pProgressKeys) {
			// Keys absent from the globals are skipped; entries such as Branding are never saved.
			if (pGlobals != null && pGlobals.ContainsKey(tKey)) {
				tRoot.Add(WriteNode(tKey, pGlobals[tKey]));
			}
		}
		PlayerPrefs.SetString("Globals", tRoot.ToString(SaveOptions.DisableFormatting));
	}
	
	private static string ResourceText (string aPath) {
		TextAsset tText = Resources.Load(aPath, typeof(TextAsset)) as TextAsset;
		if (tText == null) {
			Debug.LogError("Data: missing " + aPath);
			return "<d/>";
		}
		return tText.text;
	}
	
	private static Dictionary<string,DataValue> ReadShared () {
		Dictionary<string,DataValue> tShared = new Dictionary<string,DataValue>();
		foreach (KeyValuePair<string,DicEntry> tEntry in ReadTree(ResourceText("Data/Shared")).d) {
			tShared.Add(tEntry.Key, tEntry.Value);
		}
		return tShared;
	}
	
	public static DicEntry ReadTree (string aXml) {
		return ReadNode(XElement.Parse(aXml));
	}
	
	private static DicEntry ReadNode (XElement anElement) {
		DicEntry tEntry = new DicEntry();
		switch (anElement.Name.LocalName) {
		case "d":
			tEntry.d = new Dictionary<string,DicEntry>();
			foreach (XElement tChild in anElement.Elements()) {
				// A repeated k keeps the last child; a child without k gives a null key, which the
				// dictionary rejects with an exception.
				tEntry.d[(string)tChild.Attribute("k")] = ReadNode(tChild);
			}
			break;
		case "l":
			tEntry.l = new List<DicEntry>();
			foreach (XElement tChild in anElement.Elements()) {
				tEntry.l.Add(ReadNode(tChild));
			}
			break;
		// Any other element name is read as a value; absent attributes leave 0, 0f, false and an
		// empty s.
		default:
			tEntry.s = (string)anElement.Attribute("s") ?? string.Empty;
			if (anElement.Attribute("i") != null) tEntry.i = int.Parse((string)anElement.Attribute("i"), CultureInfo.InvariantCulture);
			if (anElement.Attribute("f") != null) tEntry.f = float.Parse((string)anElement.Attribute("f"), CultureInfo.InvariantCulture);
			if (anElement.Attribute("b") != null) tEntry.b = bool.Parse((string)anElement.Attribute("b"));
			break;
		}
		return tEntry;
	}
	
	private static XElement WriteNode (string aKey, DicEntry anEntry) {
		XElement tElement;
		// Dictionary is tested before list, so a node with both set writes only its d.
		if (anEntry.d != null) {
			tElement = new XElement("d");
			foreach (KeyValuePair<string,DicEntry> tChild in anEntry.d) {
				tElement.Add(WriteNode(tChild.Key, tChild.Value));
			}
		}
		else if (anEntry.l != null) {
			tElement = new XElement("l");
			foreach (DicEntry tChild in anEntry.l) {
				tElement.Add(WriteNode(null, tChild));
			}
		}
		else {
			tElement = new XElement("v");
			// Only non-default fields are written: i 0, f 0 and b false give a bare v, which
			// ReadNode reads back to the same defaults.
			if (anEntry.s != string.Empty) tElement.SetAttributeValue("s", anEntry.s);
			if (anEntry.i != 0) tElement.SetAttributeValue("i", anEntry.i.ToString(CultureInfo.InvariantCulture));
			if (anEntry.f != 0f) tElement.SetAttributeValue("f", anEntry.f.ToString("R", CultureInfo.InvariantCulture));
			if (anEntry.b) tElement.SetAttributeValue("b", "true");
		}
		if (aKey != null) tElement.SetAttributeValue("k", aKey);
		return tElement;
	}
}
