/*
 * Runs one race scene from loading to results. Awake registers the component and starts a
 * coroutine that waits for the track to stream in and then loads it additively. Update polls each
 * frame until the track's prefabs exist, then sets up camera, joystick, track and visuals, and
 * from then on handles cheat keys, player input and the live kart order. StartRace, FinishRace and
 * FailRace move levelState between RACE and FINISHED and toggle input and pausing. Records are
 * saved and unlocks applied through shared static data, and the scene-change methods unpause
 * before loading another scene.
 */
using UnityEngine;
using System.Collections;
using System.Linq;
using System.Xml.Serialization;
using System.Collections.Generic;

public class LevelScript : MonoBehaviour 
{
	//0 is Intro State
	//1 is Countdown State
	//2 is Race Start State
	//3 is Race Finished State
	public enum gameState{INTRO,COUNTDOWN,RACE,FINISHED};
	public InterfaceScript interfaceScript;	
	public bool acceptUserInput = false;
	public GameObject interfaceRoot;
	public gameState levelState;
    public float targetTimeScale = 0.5f;
    /// <summary>
    /// Holds the time scale in force when PauseGame ran, so UnPauseGame can restore it rather than
    /// forcing 1.
    /// </summary>
    private float pTimeScale = 1f;
    /// <summary>
    /// Seconds spent polling for the track before it was found; reset to 0 once loading completes.
    /// </summary>
    public float destroyedTime = 0;
	public bool levelLoaded = false;
    public bool loadingScreenDone = false;
    public float preWaitTime = 0;
	
	void Awake()
	{						
		// The component works only in the "Level" scene; anywhere else it removes itself, so
		// Scripts.levelScript is never set there.
		if(Data.scene == "Level")
		{
			Scripts.levelScript = this;	
			levelLoaded = false;
			// Resets any time scale left over from a paused or slowed scene.
			Time.timeScale = 1f;
			StartCoroutine(LoadLevel());
		}
		else
		{
			Destroy(this);
			return;			
		}
	}

    IEnumerator LoadLevel()
    {
        Application.ExternalCall("console.log"," StartCoroutine  LoadLevel");
        // The additive load must wait for streaming, because a streamed scene cannot be loaded
        // before CanStreamedLevelBeLoaded is true.
        yield return StartCoroutine(WaitForLevelStreamed());
        Application.ExternalCall("console.log", " Passed Yield, Level is streamed ");
        Application.LoadLevelAdditive(Data.track);
        Application.ExternalCall("console.log", "Loading complete");
    }
    IEnumerator WaitForLevelStreamed()
    {
        Application.ExternalCall("console.log", " WaitForLevelStreamed ");
        while (!Application.CanStreamedLevelBeLoaded(Data.track))
        {
            Application.ExternalCall("console.log", " Streaming level " + Application.GetStreamProgressForLevel(Data.track) * 100);
            // Yields one frame per check, so streaming progress is logged every frame until the
            // track is available.
            yield return 0;
        }
    }
	
	/// <summary>
	/// Called every frame by Update while levelLoaded is false. It quietly returns until all five
	/// track prefabs named after Data.track exist, so setup happens exactly once, on the first
	/// frame they are all present.
	/// </summary>
	void IsLevelLoadingComplete(string level)
	{
		if (GameObject.Find(Data.track + "_Prefab") == null) {
			return;
		}
		if (GameObject.Find(Data.track + "Dummies_Prefab") == null) {
			return;
		}
		if (GameObject.Find(Data.track + "Misc_Prefab") == null) {
			return;
		}
		if (GameObject.Find(Data.track + "Path_Prefab") == null) {
			return;
		}	
		if (GameObject.Find(Data.track + "Skybox_Prefab") == null) {
			return;
		}	
		// Update always passes Data.track, so this branch is reached only if some other caller
		// passes a different name.
		if(level != Data.track)
		{
			Debug.Log("Not Correct level: " + level);
			return;
		}		
		else
		{
			Debug.Log("Level is correct!: " + level);
			levelLoaded = true;
			preWaitTime = 0;			
		}
		
		interfaceScript = Scripts.interfaceScript;
		
		GameObject autoCamera = CameraManager.AddCamera();
		
		// Expects an object named "Joystick" with an EasyJoystick component to exist at this
		// point.
		GameData.easyJoystick = GameObject.Find("Joystick").GetComponent<EasyJoystick>();
		
		TrackManager.SetupTrack(Data.track);
		
		Options.SetVisuals();
	}
	
		
	
	void Update () 
	{
		// Until setup is done, no input, cheats or race logic runs.
		if(!levelLoaded)
		{
			preWaitTime += Time.deltaTime;			
			IsLevelLoadingComplete(Data.track);
			return;				
		}
	
		if(Data.cheats)
		{
			if (Input.GetKeyDown (KeyCode.L))
			{
				FailRace(0);
			}
			if (Input.GetKeyDown (KeyCode.Y))
			{
				// Sets the player's lap count to the race total before finishing, so the race ends
				// as if all laps were driven.
				GameData.playerData[0].playerControllerLaps = GameData.raceLaps;
				FinishRace(0);
			}
			if (Input.GetKeyDown (KeyCode.Comma))
			{
				RetryGame();
			}
			if (Input.GetKeyDown (KeyCode.Period))
			{
				QuitGame();
			}
		}
		
		// Input is read only between StartRace and the end of the race, when acceptUserInput is
		// true.
		if (Scripts.inputManager != null && acceptUserInput) 
		{
			Scripts.inputManager.UpdateInput ();
		}		
		
		switch(levelState)
		{
			case gameState.INTRO:
				break;
			case gameState.RACE:
				UpdateKartPositionOrder();
				break;
			case gameState.FINISHED:
				break;
		}
	}
	
	/// <summary>
	/// Rebuilds GameData.kartPosition from scratch, leader first. Each kart's key is laps plus
	/// track progression, so a kart on lap 2 at 0.3 (key 2.3) ranks above one on lap 1 at 0.9 (key
	/// 1.9).
	/// </summary>
	public void UpdateKartPositionOrder()
	{
		GameData.kartPosition = new List<KartController>();
		
		SortedDictionary<float, KartController> dic = new SortedDictionary<float, KartController>();
				
		KartController kc = null;
		
		float incr = 0;
		
		for (int i = 0; i < TrackData.kartList.Count; i++) 
		{
			kc = TrackData.kartList[i].gameObject.GetComponent<KartController>();	
			incr = 0;	
			
			float trackProgression = kc.trackProgression;
			
			// A kart showing progression of 0.5 or more without its halfway flag counts as 0. For
			// example, progression 0.8 on lap 0 without pBeenHalfWay gives key 0 rather than 0.8.
			if(trackProgression >= 0.5)
			{
				if(!kc.pBeenHalfWay)
				{
					trackProgression = 0;
				}
			}			
			// SortedDictionary cannot hold duplicate keys, so tied karts are nudged apart by
			// 0.000001 steps. Two karts at 1.25 become 1.25 and 1.250001, and the one added later
			// ranks ahead.
			while(dic.ContainsKey(trackProgression  + kc.laps + incr))
			{ 				
				incr += 0.000001f;
			}			
			dic.Add(trackProgression  + kc.laps + incr, kc);
		}	
		
		// Walks the keys from highest to lowest so the list starts with the leader.
		for(int i = dic.Count-1; i >=0 ; i--)
		{			
			GameData.kartPosition.Add(dic.Values.ElementAt(i));
		}	
	}
	
	/// <summary>
	/// Returns a 1-based position in the current kart order, or -1 if the kart is not in the list.
	/// </summary>
	public int FindPositionOfKartController(KartController aKart)
	{
		int retVal = 0;
		
		foreach(KartController kc in GameData.kartPosition)
		{
			retVal++;
			if(kc == aKart)
			{				
				return retVal;
			}
		}
		
		return -1;
	}
	
	public void StartRace()
	{
		acceptUserInput = true;
		Data.pausingAllowed = true;
		// Clears the finishing order for the new race before karts reset their per-race data.
		GameData.finishList = new SortedDictionary<float, KartController>();	
		
		foreach(KartController kc in GameData.kartPosition)
		{			
			kc.ResetRaceData();
		}

        // Clears the finished flag for player slots 0 to 2, so playerData must hold at least three
        // entries.
        for (int i = 0; i < 3; ++i)
        {
			GameData.playerData[i].playerControllerIsFinished = false;
		}
		
		
		levelState = gameState.RACE;
	}
	
	public void FailRace(int aPlayer)
	{
		Debug.Log ("Failed RallyStage! Rallystage Time: " + GenericFunctionsScript.ConvertTimeToStringMSS(GameData.rallyStageTime));
		PickupsManager.CalculateTotalStars();
		CheckTrackRecordBeaten(aPlayer);
		UserData.Save();
		Scripts.interfaceScript.EndRace ("Defeat",aPlayer);		
		acceptUserInput = false;
		Data.pausingAllowed = false;
		
		levelState = gameState.FINISHED;
	}
	
	public void FinishRace(int aPlayer)
	{
		Debug.Log ("Finished RallyStage! Rallystage Time: " + GenericFunctionsScript.ConvertTimeToStringMSS(GameData.rallyStageTime));
		PickupsManager.CalculateTotalStars();		
		Scripts.interfaceScript.EndRace ("Victory",aPlayer);		
		CheckTrackRecordBeaten(aPlayer);
		UserData.Save();
		acceptUserInput = false;
		Data.pausingAllowed = false;
		
		levelState = gameState.FINISHED;
	}

	public void FailRaceSplitScreen(int aPlayer)
	{
		Debug.Log ("Failed RallyStage! Rallystage Time: " + GenericFunctionsScript.ConvertTimeToStringMSS(GameData.rallyStageTime));		
		CheckTrackRecordBeaten(aPlayer);
		UserData.Save();
		Scripts.interfaceScript.EndRaceSplitScreen ("Defeat",aPlayer);
	}

	public void FinishRaceSplitScreen(int aPlayer)
	{
		Debug.Log ("Finished RallyStage! Rallystage Time: " + GenericFunctionsScript.ConvertTimeToStringMSS(GameData.rallyStageTime));		
		CheckTrackRecordBeaten(aPlayer);
		UserData.Save();
		Scripts.interfaceScript.EndRaceSplitScreen ("Victory",aPlayer);
	}
	
	/// <summary>
	/// Both finishing paths use this. It does nothing once players 1 and 2 have both finished.
	/// Otherwise it stores the player's time when it beats timeToBeat, counts the track once in
	/// setTrackRecords for the medal, and keeps the lowest finish position seen on the track.
	/// </summary>
	private void CheckTrackRecordBeaten(int aPlayer)
	{
        if ((GameData.playerData[1].playerControllerIsFinished == true) && (GameData.playerData[2].playerControllerIsFinished == true))
        {
			return;
		}
		if (GameData.playerData[aPlayer].playerControllerRaceTime < GameData.timeToBeat) 
		{
			GameData.trackRecords[Data.track].f = GameData.playerData[aPlayer].playerControllerRaceTime;
			
			if(GameData.setTrackRecords.IndexOf(Data.track) == -1)
			{
				GameData.setTrackRecords.Add(Data.track);
			}			
			
	        Debug.LogWarning("SetRecordsCount: " + GameData.setTrackRecords.Count);
			
			Scripts.medalsManager.UpdateMedal(3,GameData.setTrackRecords.Count);
		}
		
		// Lower positions are better, so the stored value only ever decreases.
		if(GameData.trackFinishPositions[Data.track].i > GameData.playerData[aPlayer].playerControllerRacePosition)
		{
			GameData.trackFinishPositions[Data.track].i = GameData.playerData[aPlayer].playerControllerRacePosition;
		}
	}

	public void PauseGame()
	{
		Debug.Log ("Game paused");		
		Screen.lockCursor = false;
        // PauseGame is expected to run only when the game is not already paused; a second call
        // would store 0 here and UnPauseGame would then restore 0.
        pTimeScale = Time.timeScale;
        Time.timeScale = 0;

        if (Data.sfx && !Data.muteAllSound)
        {
            Scripts.audioManager.MuteSFX(true);
        }
		
		interfaceScript.pauseGame();
		Data.pause = true;
	}
	public void UnPauseGame()
	{		
        Time.timeScale = pTimeScale;
		interfaceScript.unPauseGame();
        if (Data.sfx && !Data.muteAllSound)
        {
            Scripts.audioManager.MuteSFX(false);
        }
		Data.pause = false;
	}
	
	
	void LevelComplete()
    {
        Data.pausingAllowed = false;
    }
    public void NextLevel()
    {
		if(Data.pause)
		{
			UnPauseGame();
		}
        Debug.Log("Attempt to go to next Level");
		LoadApplicationLevel("Loading");
    }
	
	public void RetryGame()
	{
		levelState = gameState.INTRO;
		CameraManager.Reset();
        if(Data.pause)
		{
			UnPauseGame();
		}
        Debug.Log("Attempt to retry Level");
		LoadApplicationLevel("Game");
	}
	
	public void QuitGame()
	{
		CameraManager.Reset();
        if(Data.pause)
		{
			UnPauseGame();
		}		
		Debug.Log("Attempt to quit Level");
		Data.retried = false;
		Data.scene = "Menu";
		LoadApplicationLevel("Game");
	}

    /// <summary>
    /// Works in three steps. First it unlocks any character whose star requirement is met by the
    /// current star total, whatever the result. On "Victory" it then unlocks every track listed
    /// under aTrack in the shared unlock data and updates medals. Finally it marks Data.track as
    /// won.
    /// </summary>
    public void UnlockCharactersAndTracks(string aTrack, string aResult)
    {
        Debug.Log("UnlockCharactersAndTracks received with Track: " + aTrack);
                
        Dictionary<string, DicEntry> tempFD = Data.Shared["UnlockData"].d[aTrack].d;
               
        List<string> tempCharacters = new List<string>(new string[9] { "Rhino", "Flamingo", "Cat", "Croc", "Dog", "GuineaPig", "Baboon", "Pig", "Parrot" });
        // Runs i from 1 to 9 against indexes 0 to 8 of the fixed character list.
        for (int i = 1; i <= 9; ++i)
        {	
            if (GameData.unlockedCharacters.IndexOf(tempCharacters[i-1]) == -1)
            {
                int starsRequired = Data.Shared["CharacterUnlockStars"].d[tempCharacters[i-1]].i;
                if (GameData.stars >= starsRequired)
                {
                    GameData.unlockedCharacters.Add(tempCharacters[i-1]);
					Scripts.interfaceScript.carUnlocked=true;
                    Debug.Log("Unlocked new character! " + tempCharacters[i-1]);
                }
            }
        }
		
		
		
		if(aResult=="Victory")
		{			
			for (int i = 0; i < tempFD["Tracks"].l.Count; ++i)
	        {				
				DicEntry de = tempFD["Tracks"].l[i];
				
				if (GameData.unlockedTracks.IndexOf(de.s) == -1)
				{
					GameData.unlockedTracks.Add(de.s);
					Scripts.interfaceScript.trackUnlocked = true;
		            Debug.Log("Unlocked new rallystage! " + de.s);
				}
			}
			
			Scripts.medalsManager.UpdateMedal(1,1);
			Scripts.medalsManager.UpdateMedal(7,GameData.unlockedTracks.Count);
			Scripts.medalsManager.UpdateMedal(8,GameData.unlockedCharacters.Count);
			Scripts.medalsManager.UpdateMedal(9,1);
		}
		if(aResult=="Defeat")
		{
			Scripts.medalsManager.UpdateMedal(2,1);
		}
		
        // The check uses Contains on each stored name, so a stored entry that merely contains
        // Data.track as a substring also counts as present. It runs for both results.
        if (!GameData.WonTracks.Any(s => { return s.Contains(Data.track); }))
        {
            GameData.WonTracks.Add(Data.track);
        }

    }
	
	/// <summary>
	/// Stops all sound effects and makes the audio manager a root object before the scene is
	/// replaced.
	/// </summary>
	private static void LoadApplicationLevel(string aScene)
	{
		
		Scripts.audioManager.StopAllSFX();
		Scripts.audioManager.transform.parent = null;
		Application.LoadLevel(aScene);
	}
	
	void OnDestroy()
	{
		// Restores normal time and, when music is on, full volume, so a paused or slowed state
		// does not carry into the next scene.
		Time.timeScale = 1f;
        if (Data.music)
        {
            AudioListener.volume = 1f;
        }

		Scripts.levelScript = null;
	}
}
