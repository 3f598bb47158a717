/*
 * Holds game-wide state as static fields: settings, layer indices, unlock lists, race telemetry
 * and per-player race data. Init loads the shared Globals dictionary from Data and resets race
 * state. Start then reads a few settings from Globals, creates branding-specific helpers, counts
 * the play, saves and loads the "Loading" scene. The two Copy methods move difficulty, stars,
 * unlock lists and play count between Globals and these fields. Init must run before Start or
 * either copy, because Globals is null until then and every one of them indexes it.
 */
using System.Collections.Generic;
using UnityEngine;

public class GameData {
	
	//Globals
	private static Dictionary<string,DicEntry> Globals = null;
	public static string difficulty = "Easy";
	/// <summary>
	/// Null until Start reads it from Globals, like trackRecords and trackFinishPositions.
	/// </summary>
	public static Dictionary<string,DicEntry> medalProgression= null;
	
	//Norronor portal server
	public static MiniclipManager norronorManager = null;
	
	//Layers
	public static int defaultLayer = 0;
	/// <summary>
	/// Set in Init by LayerMask.NameToLayer, which gives -1 for a layer name the project does not
	/// define.
	/// </summary>
	public static int interfaceLayer = 0;
	public static int skyboxLayer = 0;
	public static int playerLayer = 0;
	public static int destructiblesLayer = 0;
	
	//Controls
	public static bool invertMouse = false;
	public static bool disableInput = false;
	public static float sensitivity = 5;
	
	//Unlock
	public static List<string> unlockedCharacters = null;
	/// <summary>
	/// Null until CopyFromGlobalsToGameData builds new lists. CopyFromGameDataToGlobals reads them,
	/// so it must not run first.
	/// </summary>
	public static List<string> unlockedTracks = null;
	public static List<string> finishedFirstTracks = null;
	public static List<string> setTrackRecords = null;
	public static List<string> newTracks = null;
	public static List<string> newCharacters = null;
	
	//Records, times and rewards
	public static Dictionary<string,DicEntry> trackRecords = null;
	public static Dictionary<string,DicEntry> trackFinishPositions= null;
	public static List<string> WonTracks = null;
	
	//In-race data
	public static float carSpeed = 0f;
	public static float nitroPercentage = 0f;
	public static float driftPercentage = 0f;
	public static float trackProgress = 0f;
	public static float rallyStageTime = 0f;
	public static float timeToBeat = 0f;
	public static List<KartController> kartPosition = null;
	/// <summary>
	/// Kept in ascending order of its float key, and no two entries can share a key.
	/// </summary>
	public static SortedDictionary<float,KartController> finishList = null;
	/// <summary>
	/// Three slots. PlayerData is a struct, so each element holds its values directly in the array.
	/// </summary>
	public static PlayerData[] playerData = new PlayerData[3];
	
	//Touch
	public static float touchForward = 0f;
	public static float touchPrimaryFire = 0f;
	public static float touchSecondaryFire = 0f;
	
	//Social
	public static int numPlays = 0;
	
	//GUI
	private static bool pAvoidStartUpPauseAndroid = true;
	public static int stars = 0;
	
	//Race
	public static int raceLaps = 3;
	
	//Unnorganized
	public static bool selritroDebug = false;
	public static bool enableTwoPlayerButton = false;
	public static bool splitScreen = false;
	public static bool verticalSplit = false;
	
	//Functions___________________________________
	//____________________________________________
	public static void Init () {	//Program initialization
		// Start and both copy methods read from this dictionary, so Init has to come first.
		Globals = Data.GetGlobals ();
	
		//Layers
		defaultLayer = LayerMask.NameToLayer("Default");
		interfaceLayer = LayerMask.NameToLayer("Interface");
		skyboxLayer = LayerMask.NameToLayer("Skybox");
		playerLayer = LayerMask.NameToLayer("Player");
		destructiblesLayer = LayerMask.NameToLayer("Destructibles");
		
		//Gameplay
		carSpeed = 0f;
		nitroPercentage = 0f;
		driftPercentage = 0f;
		trackProgress = 0f;
		// Fresh empty collections drop any karts left from an earlier race.
		kartPosition = new List<KartController>();
		finishList = new SortedDictionary<float,KartController>();
		// The new array holds default structs whose lists are null, so the loop fills every slot.
		playerData = new PlayerData[3];
		for (int i = 0;i < playerData.Length;i++) {
			// Writing through playerData[i] changes the array element itself. Copying the struct
			// to a local and editing that would leave the array unchanged.
			playerData[i].playerControllerTrackProgression = 0f;
			playerData[i].playerControllerLaps = 0;
			playerData[i].playerControllerItems = new List<string>();
			playerData[i].playerControlleritemsCount = new List<int>();
			playerData[i].playerControllerRaceTime = 0f;
			// -1 means no race position has been assigned yet.
			playerData[i].playerControllerRacePosition = -1;
			playerData[i].playerControllerNitroEnabled = false;
			playerData[i].playerControllerIsFinished = false;
			playerData[i].playerControllerName = "NotSet";
		}
	}
	
	public static void Start () {	//First scene script
		
		// DontDestroyOnLoad keeps this object alive through the scene change at the end of Start.
		if (Data.branding == "Norronor") {
			GameObject miniclipAPI = new GameObject("MiniclipAPI");
			GameObject.DontDestroyOnLoad(miniclipAPI);
			norronorManager = miniclipAPI.AddComponent<MiniclipManager>();
		}
		
		//Add important bundles to be downloaded
		if (Data.scene == "Level") {
			Data.requiredBundles.Add(new BundleEntry("Shared","Shared"));
			Data.requiredBundles.Add(new BundleEntry("World","World"));
		}
		
		//Globals
		medalProgression = Globals["MedalProgression"].d;
		trackRecords = Globals["TrackRecords"].d;
		trackFinishPositions = Globals["TrackFinishPositions"].d;
		enableTwoPlayerButton = Globals["EnableTwoPlayerButton"].b;
		splitScreen = Globals["SplitScreen"].b;
		verticalSplit = Globals["VerticalSplit"].b;
		
		//Managers
		Scripts.medalsManager = new MedalsManager();
		
		//ClickJogos
		if(Data.branding == "ClickJogos")
			ClickJogos.Initialize();
		
		//MiniJuego
		if(Data.branding == "SelriVo")
			SelriVoScript.Initialize();
		
		//Options
		Options.SetVisuals();
		
		// The count goes up before UserData.Save, so the saved data includes this launch.
		numPlays++;
		UserData.Save();
		Application.LoadLevel("Loading");
	}
	
	/// <summary>
	/// Builds new lists instead of clearing the old ones, so references held to the previous lists
	/// stop tracking these fields.
	/// </summary>
	public static void CopyFromGlobalsToGameData () {	//Copy the stored globals into the game data
		//difficult
		difficulty = Globals["Difficulty"].s;
		
		//stars
		stars = Globals["Stars"].i;
		
		//UnlockedCharacters
		unlockedCharacters = new List<string>();
		unlockedTracks = new List<string>();
		finishedFirstTracks = new List<string>();
		setTrackRecords = new List<string>();
		
		// Each entry's string value is copied in stored order. An empty stored list gives an empty
		// field list.
		foreach (DicEntry de in Globals["UnlockedCharacters"].l) {
			unlockedCharacters.Add(de.s);
		}
		
		foreach (DicEntry de in Globals["UnlockedTracks"].l) {
			unlockedTracks.Add(de.s);
		}	
		
		foreach (DicEntry de in Globals["FinishedFirstTracks"].l) {
			finishedFirstTracks.Add(de.s);
		}
		
		foreach (DicEntry de in Globals["SetTrackRecords"].l) {
			setTrackRecords.Add(de.s);
		}
		
		newTracks = new List<string>();
		foreach (DicEntry de in Globals["NewTracks"].l) {
			newTracks.Add(de.s);
		}
		
		newCharacters = new List<string>();
		foreach (DicEntry de in Globals["NewCharacters"].l) {
			newCharacters.Add(de.s);
		}
		
		WonTracks = new List<string>();
		foreach (DicEntry de in Globals["WonTracks"].l) {
			WonTracks.Add(de.s);
		}
		
		//numPlays
		numPlays = Globals["NumPlays"].i;
	}
	
	/// <summary>
	/// Each stored list is cleared and then refilled, so afterwards it holds exactly the field's
	/// contents in the same order. A field that is still null throws a NullReferenceException
	/// partway through, after some keys were already written.
	/// </summary>
	public static void CopyFromGameDataToGlobals () {	//Copy the game data back into the stored globals
		//difficult
		Globals["Difficulty"].s = difficulty;
		
		//stars
		Globals["Stars"].i = stars;
		
		Globals["UnlockedCharacters"].l.Clear ();
		foreach (string s in unlockedCharacters) {
			Globals["UnlockedCharacters"].l.Add(new DicEntry(s));	
		}
		
		Globals["UnlockedTracks"].l.Clear ();
		foreach (string s in unlockedTracks) {
			Globals["UnlockedTracks"].l.Add(new DicEntry(s));	
		}
		
		Globals["FinishedFirstTracks"].l.Clear ();
		foreach (string s in finishedFirstTracks) {
			Globals["FinishedFirstTracks"].l.Add(new DicEntry(s));	
		}
		
		Globals["SetTrackRecords"].l.Clear ();
		foreach (string s in setTrackRecords) {
			Globals["SetTrackRecords"].l.Add(new DicEntry(s));	
		}
		
		Globals["NewTracks"].l.Clear ();
		foreach (string s in newTracks) {
			Globals["NewTracks"].l.Add(new DicEntry(s));	
		}
		
		Globals["NewCharacters"].l.Clear ();
		foreach (string s in newCharacters) {
			Globals["NewCharacters"].l.Add(new DicEntry(s));	
		}
		
		Globals["WonTracks"].l.Clear ();
		foreach (string s in WonTracks) {
			Globals["WonTracks"].l.Add(new DicEntry(s));	
		}
		
		//numPlays
		Globals["NumPlays"].i = numPlays;
	}
	
	/// <summary>
	/// Outside PC builds, the joystick and its GameObject are switched off. The touch vector and
	/// both fire values are zeroed so no held input carries over.
	/// </summary>
	public static void DeactivateEasyJoystick () {	//Disables the easy joystick to prevent use during menu
		if (easyJoystick != null && Data.platform != "PC") {
			easyJoystick.JoystickTouch = new Vector2(0,0);
			easyJoystick.enabled = false;
			easyJoystick.enable = false;
			easyJoystick.gameObject.SetActive(false);
			easyJoystick.JoystickTouch = new Vector2(0,0);
			touchPrimaryFire = 0f;
			touchSecondaryFire = 0f;
		}
	}
	
	public static void ActivateEasyJoystick () {	//Enables
		// The joystick is only turned back on inside the Level scene, with a zeroed touch vector.
		if(easyJoystick != null && Data.platform != "PC" && Data.scene == "Level") {
			easyJoystick.gameObject.SetActive(true);
			easyJoystick.enabled = true; 
			easyJoystick.enable = true;
			easyJoystick.JoystickTouch = new Vector2(0,0);
		}
	}
	
	public static void OnApplicationPause(bool aPaused) {
	    // NOTE: The very first function called after the App is loaded is OnApplicationPause(false).
	    if (pAvoidStartUpPauseAndroid) {  
	        // Clearing the flag makes only the first call return early.
	        pAvoidStartUpPauseAndroid = false;  
	        return; // avoid this first call to OnApplicationPause(false) at start up           
	    }
	    
	    // Each later resume initializes ChartBoostScript and shows an interstitial tagged
	    // "StartFromDock". Pausing does nothing.
	    if (aPaused == false) { // App is comming from background ( Dock, or unlock phone, or pop-up is closed ... )
	        ChartBoostScript.Initialize();
			ChartBoostScript.ShowInterstitial("StartFromDock");
	    }
	}
	
	/// <summary>
	/// One driver's race state. Init sets the position to -1, the name to "NotSet", and gives each
	/// entry empty item lists.
	/// </summary>
	public struct PlayerData {	//Data stuff
		public float playerControllerTrackProgression;
		public int playerControllerLaps;
		public List<string> playerControllerItems;
		public List<int> playerControlleritemsCount;
		public float playerControllerRaceTime;
		public int playerControllerRacePosition;
		public bool playerControllerNitroEnabled;
		public bool playerControllerIsFinished;
		public string playerControllerName;
	}
	
	//Control Panel Variables
	public static EasyJoystick easyJoystick;
}
