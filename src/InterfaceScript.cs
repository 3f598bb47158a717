/*
 * Drives the game's menus and in-race screens. UI buttons are routed by their object name through
 * OnButton, which switches panels on and off, plays interface sounds, writes the chosen track and
 * karts into Data and GameData, and starts named fades. Awake registers this instance in
 * Scripts.interfaceScript only when a StartUp object exists, and Start shows the menu when
 * Data.scene is "Menu". Track and kart choices lead through delayed fades to LoadTrack and
 * LoadLevel, and Update swaps the loader for the race HUD once Scripts.levelScript reports its
 * level loaded. At the finish, EndRace or EndRaceSplitScreen unlock content and run a five-second
 * coroutine before the results panel shows.
 */
using UnityEngine;
using System.Collections;

//interface script
//connects the information of the game with the user's interface
public class InterfaceScript : MonoBehaviour {
	public GameObject aboutPanel;
	public GameObject achievementsPanel;
	public GameObject fadePanel;
	public GameObject gameOverPanel;
	public GameObject helpPanel;
	public GameObject helpTwoPlayerPanel;
	public GameObject interfacePanel;
	public InterfacePanel interfacePanelScript;
	public GameObject tracksPanel;
	public GameObject carsPanel;
	public GameObject loaderPanel;
	public GameObject menuPanel;
	public GameObject overlayPanel;
	public GameObject optionsPanel;
	public GameObject pausePanel;
	public GameObject resultsPanel;
	public ResultsPanel resultsPanelScript;
	public GameObject resultsFailedPanel;
	public GameObject settingsPanel;
	public GameObject trophiesPanel;
	public GameObject trophies;
	public GameObject trophyPrefab;
	public GameObject ConfirmationPanel;
	public GameObject cinematicPanel;

	/// <summary>
	/// Last button object passed to an OnButton or OnReleaseButton overload taking a GameObject.
	/// The car and kart branches and the default case read it, so a direct call to the string
	/// overload uses whatever object was stored by an earlier click.
	/// </summary>
	private GameObject aButton;
	/// <summary>
	/// Set by StartGame so that Update calls StartGame only once after the level reports itself
	/// loaded.
	/// </summary>
	private bool pPanelActivated = false;
	
	public bool carUnlocked=false;
	public bool trackUnlocked=false;
	
	private float pLevelLoadingDelay;
	
	/// <summary>
	/// In split screen, false until the first kart pick; the next kart pick is then treated as
	/// player two's.
	/// </summary>
	public bool playerOneSelectedKart;

	public UILabel timeToBeat;

	void Awake()
	{
		// The fade panel is switched on before the StartUp check, so it is active even when this
		// object disables itself below.
		fadePanel.SetActive(true);
		
		// Is StartUp scene missings? If so, stop game.
		if (GameObject.Find("StartUp") == null)
		{
			Debug.LogError("Please start in the StartUp scene!");
			// Disabling the object stops Update and leaves Scripts.interfaceScript unassigned; the
			// return skips the registration below.
			this.gameObject.SetActive(false);
			return;
		}
		
		// Assign script to globals
		Scripts.interfaceScript = this;
		
		UpdateInterfacePlatform();
	}
	
	void Start()
	{
		fadePanel.SetActive(true);
		trophiesPanel.SetActive (true);
		
		Debug.Log ("Scene is : " + Data.scene);
		
		// QuitGame stores "Menu" in Data.scene before reloading the scene, so the reloaded
		// interface takes this branch and opens the menu.
		if(Data.scene == "Menu")
		{
			StartMenu();	
		}
		else if(Data.ovr)
		{
			// Any scene other than "Menu" with Data.ovr set forces low detail.
			Data.highDetails = false;
		}
	}
	
	void Update()
	{
		if(Input.GetKeyDown(KeyCode.F))
		{
			Options.ToggleFullScreen();
		}
		
		float loadingBarFillAmount = 0.0f;
		if(loaderPanel.activeSelf)
		{
			// Stream progress for the chosen track runs from 0 to 1 and becomes the fill's x
			// scale, so 0.5 shows a half-filled bar.
			loadingBarFillAmount = Application.GetStreamProgressForLevel(Data.track);

			if(Scripts.levelScript != null)
			{

			}
			loaderPanel.transform.FindChild("LoadingBar").FindChild("LoadingBarFill").transform.localScale = new Vector3 (loadingBarFillAmount, 1.0f, 1.0f);
		}
		
		string tLast = Data.track;
		if (tLast != Data.track) 
		{
			GenericFunctionsScript.Fade ("FromZeroToBlackStartGenerator");
			Scripts.audioManager.PlaySFX("Interface/Select");
		}


		// Runs every frame until StartGame sets pPanelActivated, which turns the loader into the
		// race HUD exactly once.
		if (Scripts.levelScript != null && Scripts.levelScript.levelLoaded == true && !pPanelActivated) 
		{
			StartGame ();
		}
	}
	
	//audio
	public void OnRollOver ()   {
		Scripts.audioManager.PlaySFX("Interface/ButtonRollover");
    }
	
	public void OnCharacterRollOver ()  {
		Scripts.audioManager.PlaySFX("Interface/CharacterRollOver");
    }
	
	/// <summary>
	/// Stores the clicked object first so the string overload and its car, kart and default
	/// branches can reach it.
	/// </summary>
	public void OnReleaseButton ( GameObject go )
    {
        aButton = go;
        OnReleaseButton ( go.name );
    }
	
	public void OnReleaseButton ( string aButtonName )
	{
		Debug.Log ("Interface OnReleaseButton received: " + aButtonName);
		// Releasing a fire button clears the touch flag that OnButton set to 1, giving a held
		// state between press and release.
		switch ( aButtonName )
        {
			case "PrimaryFireButton":
				GameData.touchPrimaryFire = 0;
				break;
			case "SecondaryFireButton":
				GameData.touchSecondaryFire = 0;
				break;

				
		}
	}
	
	//when clicked
	public void OnButton ( GameObject go )
    {
        aButton = go;
        OnButton ( go.name );
    }
	
	public void OnButton ( string aButtonName )
	{
		Debug.Log ("Interface OnButton received: " + aButtonName);
        // Matching is by exact object name. After this switch, the name is also tested below for
        // "Track", "Car" and "Kart", so names that fall to the default case can still select a
        // track or kart.
        switch ( aButtonName )
        {
			case "PrimaryFireButton":
				GameData.touchPrimaryFire = 1;
				break;
			case "SecondaryFireButton":
				GameData.touchSecondaryFire = 1;
				break;
			
	
			
			//goto single player
			case "PlayButton":
				GenericFunctionsScript.Fade ("FromWhiteToZero");
				menuPanel.SetActive(false);
				optionsPanel.SetActive(false);
				
				tracksPanel.SetActive(true);
				
				Scripts.audioManager.PlaySFX("Interface/ButtonPlayGame!");
				
				// The only difference from MultiPlayerButton is this flag, which later decides the
				// one- or two-kart selection flow.
				GameData.splitScreen = false;
			break;
			
			//goto two player
			case "MultiPlayerButton":
				GenericFunctionsScript.Fade ("FromWhiteToZero");
				menuPanel.SetActive(false);
				optionsPanel.SetActive(false);
				
				tracksPanel.SetActive(true);
				
				Scripts.audioManager.PlaySFX("Interface/ButtonPlayGame!");
				
				GameData.splitScreen = true;
			break;
					
			case "MoreGamesButton":
				// A key without a dot is looked up through Localization in OpenURL, so
				// "BrandingURL" is a localization key, not an address.
				this.OpenURL ("BrandingURL");
				Scripts.audioManager.PlaySFX("Interface/Select");
			break;
			
			case "BrandingButton":
				this.OpenURL ("BrandingURL");
				Scripts.audioManager.PlaySFX("Interface/Select");
			break;
			
			case "SelriVoBrandingButton":
				this.OpenURL ("BrandingURL");
				Scripts.audioManager.PlaySFX("Interface/Select");
			break;
			
			case "SelriVoFacebookButton":
				this.OpenURL ("FacebookURL");
				Scripts.audioManager.PlaySFX("Interface/Select");
			break;
				
			case "SelriVoTwitterButton":
				this.OpenURL ("TwitterURL");
				Scripts.audioManager.PlaySFX("Interface/Select");
			break;
			
			//goto about
			case "AboutButton":
				menuPanel.SetActive(false);
				optionsPanel.SetActive(false);
				
				aboutPanel.SetActive(true);
				
								
				Scripts.audioManager.PlaySFX("Interface/Select");
			break;
				
			case "AboutBackButton": 
				aboutPanel.SetActive(false);
				
				menuPanel.SetActive(true);
				optionsPanel.SetActive(true);
				
				Scripts.audioManager.PlaySFX("Interface/ButtonBack");
			break;
				
			//goto achievements
			case "AchievementsButton":
				menuPanel.SetActive(false);
				optionsPanel.SetActive(false);
				pausePanel.SetActive (false);
	
				achievementsPanel.SetActive(true);
				
				Scripts.audioManager.PlaySFX("Interface/Select");
				
			break;
				
			case "AchievementsBackButton": 
				achievementsPanel.SetActive(false);
				Debug.Log ("Data.scene = " + Data.scene);
				// The same achievements panel opens from the menu and from the pause screen, so
				// the scene decides which panel to return to.
				if (Data.scene == "Menu") 
				{

					menuPanel.SetActive (true);
				} else 
				{
					pausePanel.SetActive(true);
				}
				optionsPanel.SetActive(true);
				
				Scripts.audioManager.PlaySFX("Interface/ButtonBack");
			break;
				
			//goto settings
			case "SettingsButton" :
				menuPanel.SetActive(false);
				pausePanel.SetActive(false);
				optionsPanel.SetActive(false);
				
				settingsPanel.SetActive(true);
				
				Scripts.audioManager.PlaySFX("Interface/Select");
			break;
				
			case "SettingsBackButton": 
				settingsPanel.SetActive(false);
				
				if (Data.scene == "Menu") 
				{

					menuPanel.SetActive(true);
				} else 
				{
					pausePanel.SetActive(true);
				}
				optionsPanel.SetActive(true);
				
				Scripts.audioManager.PlaySFX("Interface/ButtonBack");
			break;
				
			//goto help
			case "HelpButton":
				menuPanel.SetActive(false);
				pausePanel.SetActive(false);
				optionsPanel.SetActive(false);
				
				// The help panel opened here must match the one HelpBackButton closes; both read
				// enableTwoPlayerButton, so the flag must not change while help is open.
				if(GameData.enableTwoPlayerButton == true)
				{
					helpTwoPlayerPanel.SetActive(true);
				}
				else
				{
					helpPanel.SetActive(true);
				}
				
				
								
				Scripts.audioManager.PlaySFX("Interface/Select");
			break;
				
			case "HelpBackButton": 
				if(GameData.enableTwoPlayerButton == true)
				{
					helpTwoPlayerPanel.SetActive(false);
				}
				else
				{
					helpPanel.SetActive(false);
				}
				if (Data.scene == "Menu") 
				{

					menuPanel.SetActive(true);
				} else 
				{
					pausePanel.SetActive(true);
				}
				optionsPanel.SetActive(true);
				
				Scripts.audioManager.PlaySFX("Interface/ButtonBack");
			break;
				
			
				
			//goto menu
			case "TracksBackButton":
				GenericFunctionsScript.Fade ("FromBlackToZero");
				tracksPanel.SetActive(false);
				
				menuPanel.SetActive(true);
				optionsPanel.SetActive(true);
				
				Scripts.audioManager.PlaySFX("Interface/ButtonBack");
			break;
			
			case "CarsBackButton":
				GenericFunctionsScript.Fade ("FromBlackToZero");
				carsPanel.SetActive(false);
				
				tracksPanel.SetActive(true);
				
				Scripts.audioManager.PlaySFX("Interface/ButtonBack");
			break;
			
			//end of the game			
			//stop level, goto track choosing
			case ("ContinueButton"):
				Scripts.audioManager.StopAllMusic();
				Scripts.audioManager.StopAllSFX();
				
				// StartMenu reads this flag after the menu scene loads and opens the track list
				// instead of the main menu.
				Data.skipToTracks = true;
				resultsPanel.SetActive(false);
				GenericFunctionsScript.Fade ("FromZeroToBlackQuitGame");
				
				
				Scripts.audioManager.PlaySFX("Interface/Select");
			break;
			
			case ("QuitButton"):
				pausePanel.SetActive(false);
				optionsPanel.SetActive(false);
				// Quitting needs a second step: YesButton does the quit, and NoButton restores the
				// pause and options panels.
				ConfirmationPanel.SetActive(true);
				
			break;
			
			case ("NoButton"):
				pausePanel.SetActive(true);
				optionsPanel.SetActive(true);
				ConfirmationPanel.SetActive(false);
			break;
				
			case ("YesButton"):
				ConfirmationPanel.SetActive(false);
				Scripts.audioManager.StopAllMusic();
				Scripts.audioManager.StopAllSFX();
				
				pausePanel.SetActive(false);
				resultsPanel.SetActive(false);
				
				GenericFunctionsScript.Fade ("FromZeroToBlackQuitGame");
				
				Scripts.audioManager.PlaySFX("Interface/Select");
			break;
			
			case "ResumeButton" :
				optionsPanel.SetActive(false);
				pausePanel.SetActive(false);
				interfacePanel.SetActive(true);
				// The joystick that PauseButton turned off is turned back on before the level
				// resumes.
				GameData.ActivateEasyJoystick();
				Scripts.levelScript.UnPauseGame ();
				
				Scripts.audioManager.PlaySFX("Interface/Select");
			break;
			
			case "RetryButton" :
				Scripts.audioManager.StopAllMusic();
				Scripts.audioManager.StopAllSFX();
				
				pausePanel.SetActive(false);
				resultsPanel.SetActive(false);
				
				GenericFunctionsScript.Fade ("FromZeroToBlackRetryGame");
				
				Scripts.audioManager.PlaySFX("Interface/Select");
			break;
				
			case "FullscreenToggleButton" :
				Options.ToggleFullScreen ();
				Scripts.audioManager.PlaySFX("Interface/Select");
			break;
			
			case "QualityToggleButton":
				// Flips the detail flag, applies it through Options.SetVisuals, then saves it so
				// the choice persists.
				if (Data.highDetails) 
				{
					Data.highDetails = false;
				}
				else
				{
					Data.highDetails = true;
				}
				Options.SetVisuals ();
				UserData.Save ();
				Scripts.audioManager.PlaySFX("Interface/Select");
			break;
				
			case "SoundButton" :
				// SoundButton and AudioToggleButton do the same thing: toggle, save, then play the
				// select sound.
				this.ToggleSound ();
				UserData.Save ();
				Scripts.audioManager.PlaySFX("Interface/Select");
			break;
				
			case "AudioToggleButton" :
				this.ToggleSound ();
				UserData.Save ();
				Scripts.audioManager.PlaySFX("Interface/Select");
			break;
				
			case "PauseButton":
				GameData.DeactivateEasyJoystick();
				Scripts.levelScript.PauseGame ();
			break;
			
			case "SkipButton":
				Scripts.audioManager.StopAllSFX();
				// Sets the level state to COUNTDOWN and starts the interface panel's sequence
				// coroutine on that panel.
				Scripts.levelScript.levelState = LevelScript.gameState.COUNTDOWN;
				Scripts.interfacePanel.StartCoroutine(Scripts.interfacePanel.InterfacePanelSequence());
				break;
				
				case "SubmitButton":
				if(GameData.norronorManager!=null)
				{
					if(Screen.fullScreen)
					{
						Screen.fullScreen=false;
					}
					overlayPanel.SetActive(true);
					int time = 1000;
					// Race time in seconds is scaled to whole milliseconds and truncated, so
					// 65.4321 s becomes 65432.
					time = (int)(GameData.playerData[0].playerControllerRaceTime*1000);
					// Times under 10000 ms (ten seconds) only log a warning; the score is still
					// submitted.
					if(time<10000)
					{
						Debug.Log ("WARNING: SUBMITTING VERY FAST TIME!");
					}
					
					uint trackNr = 1;
					// Maps the current track name to a numeric id; a name not in the list keeps
					// the default of 1.
					switch(Data.track)
					{
						case "WesternTrack1": trackNr=1; break;
						case "CityTrack3": trackNr=2; break;
						case "FarmTrack3": trackNr=3; break;
						case "WesternTrack3": trackNr=4; break;
						case "WesternTrack2": trackNr=5; break;
						case "CityTrack1": trackNr=6; break;
						case "JurassicTrack1": trackNr=7; break;
						case "JurassicTrack2": trackNr=8; break;
						case "JurassicTrack4": trackNr=9; break;
					}
					
					string trackName = "Unknown Track";
					
					trackName = Localization.Get(Data.track);
					
					Debug.Log ("Norronor submitting: " + time.ToString () + ", " + trackNr.ToString () + ", " + trackName);
					GameData.norronorManager.submitScore(time, trackNr, trackName);
					// Hides the submit button after one submission so the same score is not sent
					// again from this screen.
					GameObject.Find("SubmitButton").SetActive (false);
				}
				else
				{
					Debug.LogError("Clicked subitscore button, but there's no norronor manager! Ignored button.");
				}
				break;
				
				case "LeaderboardsButton":
				if(GameData.norronorManager!=null)
				{
					Scripts.audioManager.PlaySFX("Interface/Select");
					if(Screen.fullScreen)
					{
						Screen.fullScreen=false;
					}
					overlayPanel.SetActive(true);
					uint trackNr = 1;
					switch(Data.track)
					{
						case "WesternTrack1": trackNr=1; break;
						case "CityTrack3": trackNr=2; break;
						case "FarmTrack3": trackNr=3; break;
						case "WesternTrack3": trackNr=4; break;
						case "WesternTrack2": trackNr=5; break;
						case "CityTrack1": trackNr=6; break;
						case "JurassicTrack1": trackNr=7; break;
						case "JurassicTrack2": trackNr=8; break;
						case "JurassicTrack4": trackNr=9; break;
					}
					
					string trackName = "Unknown Track";
					
					// The localized track name replaces the "Unknown Track" default before both
					// values go to the leaderboard call.
					trackName = Localization.Get(Data.track);
					
					GameData.norronorManager.ToLeaderboards(trackNr, trackName);
				}
				else
				{
					Debug.LogError("Clicked leaderboards button, but there's no norronor manager! Ignored button.");
				}
				break;
				
				case "OverlayButton":
				Debug.Log ("OverlayButton pressed, deactiving overlay");
				overlayPanel.SetActive(false);
				break;
				
			default:
				// Unmatched names go to the InterfacePanel component only while the HUD is active,
				// passing the stored aButton rather than the name.
				if(interfacePanel.activeSelf)
				{
					interfacePanel.GetComponent<InterfacePanel>().OnButton(aButton);
				}
				Debug.Log ("Interface could not find button! Referring it!");
			break;
        }
		
		
		// Runs for any name containing "Track" but not "Back", which excludes TracksBackButton.
		if (aButtonName.Contains ("Track") && !(aButtonName.Contains ("Back")))
		{
			// Drops the last six characters, so a name such as "CityTrack1Button" gives
			// "CityTrack1" as the track id.
			string buttonName = aButtonName.Substring(0, aButtonName.Length - 6);
			
			Debug.Log ("Trying to get track number: " + buttonName);

			Data.track = buttonName;
			
			// The track id doubles as the key into trackRecords, whose value becomes the time to
			// beat.
			GameData.timeToBeat = GameData.trackRecords[Data.track].f;
			
			// Choosing a track removes it from the new-tracks set, and the save persists that.
			GameData.newTracks.Remove(Data.track);		

			UserData.Save ();
			
			GenericFunctionsScript.Fade ("FromWhiteToZero");
			tracksPanel.SetActive(false);
			
			carsPanel.SetActive(true);
			
			Scripts.audioManager.PlaySFX("Interface/Select");
		}
		

		if (aButtonName.Contains ("Car") && !(aButtonName.Contains ("Back"))) {
			// The kart name comes from the button's CarName child label, not from the button's own
			// name.
			string buttonName = aButton.transform.Find("CarName").GetComponent<UILabel>().text;
			Debug.Log ("Warning!!! Getting car name from label!" + buttonName);
			
			Data.kartPlayerOne = buttonName;

			GenericFunctionsScript.Fade("FromZeroToBlackLoadTrack");
			
			Scripts.audioManager.PlaySFX("Interface/Select");
			
		}
		
		if(aButtonName.Contains ("Kart") && !(aButtonName.Contains ("Back")))
		{
			if(GameData.splitScreen)
			{
				// Strips four leading and six trailing characters: "KartPigButton" has 13
				// characters, so Substring(4, 3) gives "Pig".
				string buttonName = aButtonName.Substring(4, aButtonName.Length - 10);
				
				Debug.Log ("Warning!!! Getting kart from label!" + buttonName);
				
				if(playerOneSelectedKart == true)
				{
					// If player two picks player one's kart, Rhino and Pig swap to the other; any
					// other duplicate is kept as is.
					if(buttonName == Data.kartPlayerOne)
					{
						if(Data.kartPlayerOne == "Rhino")
						{
							buttonName = "Pig";
						}
						else if(Data.kartPlayerOne == "Pig")
						{
							buttonName = "Rhino";
						}
					}

					Data.kartPlayerTwo = buttonName;
					GameData.newCharacters.Remove(Data.kartPlayerTwo);		
					
					aButton.transform.FindChild("SelectedPlayerSprite").gameObject.SetActive(true);
					aButton.transform.FindChild("SelectedPlayerSprite").GetComponent<UISprite>().spriteName = "P2Big";
					
					// After player two picks, every car button and KeyButton is disabled so no
					// further picks can happen during the one-second delay before loading.
					foreach(GameObject go in carsPanel.GetComponent<CarsPanel>().CarButton)
					{
						go.collider.enabled = false;
					}
					
					foreach(KeyButton go in carsPanel.GetComponentsInChildren<KeyButton>())
					{
						go.enabled = false;
					}
					
					
					Scripts.audioManager.StopAllMusic();
					
					// The one-second delay gives the cheer sound time to start before the fade to
					// the track.
					Invoke ("FromZeroToBlackLoadTrackDelayed", 1.0f);
	
					Scripts.audioManager.PlaySFX("Characters/" + Data.kartPlayerTwo + "/" + Data.kartPlayerTwo + "Cheer");
					
					
				}
				else
				{
					playerOneSelectedKart = true;
					
					Data.kartPlayerOne = buttonName;
					
					aButton.transform.FindChild("SelectedPlayerSprite").gameObject.SetActive(true);
					aButton.transform.FindChild("SelectedPlayerSprite").GetComponent<UISprite>().spriteName = "P1Big";
					
					// Only player one's button is disabled here, so player two can still pick any
					// other kart, and the hidden back button stops either player from leaving
					// midway.
					aButton.collider.enabled = false;
					aButton.GetComponent<KeyButton>().enabled = false;
					
					carsPanel.transform.FindChild("CarsBackButton").gameObject.SetActive (false);
					
					GameData.newCharacters.Remove(Data.kartPlayerOne);		
					
					Scripts.audioManager.PlaySFX("Characters/" + Data.kartPlayerOne + "/" + Data.kartPlayerOne + "Cheer");
				}
			}
			//1 player
			else
			{
				string buttonName = aButtonName.Substring(4, aButtonName.Length - 10);
				
				Debug.Log ("Warning!!! Getting kart from label!" + buttonName);
				
				Data.kartPlayerOne = buttonName;
				
				GameData.newCharacters.Remove(Data.kartPlayerOne);
				
				// Unlike the split-screen path, the single-player pick saves right away so the
				// removal from newCharacters persists.
				UserData.Save ();
				
				aButton.transform.FindChild("SelectedPlayerSprite").gameObject.SetActive(true);
				
				aButton.transform.FindChild("SelectedPlayerSprite").GetComponent<UISprite>().spriteName = "P1Big";
				
				foreach(GameObject go in carsPanel.GetComponent<CarsPanel>().CarButton)
				{
					go.collider.enabled = false;
				}
				
				foreach(KeyButton go in carsPanel.GetComponentsInChildren<KeyButton>())
				{
					go.enabled = false;
				}
				
				carsPanel.transform.FindChild("CarsBackButton").gameObject.SetActive (false);

				Scripts.audioManager.StopAllMusic();
			
				Scripts.audioManager.PlaySFX("Characters/" + Data.kartPlayerOne + "/" + Data.kartPlayerOne + "Cheer");
				
				Invoke ("FromZeroToBlackLoadTrackDelayed", 1.0f);
			}
			

		}
	}
	
	/// <summary>
	/// Exists so Invoke can call the load fade after a delay; Invoke needs a method name on this
	/// component.
	/// </summary>
	public void FromZeroToBlackLoadTrackDelayed()
	{
		GenericFunctionsScript.Fade("FromZeroToBlackLoadTrack");
	}


	public void StartMenu () 
	{
		// Set by ContinueButton; cleared here so later returns to the menu scene show the main
		// menu again.
		if (Data.skipToTracks == true) 
		{
			Scripts.audioManager.StopAllMusic();
 			// Music volume comes from the shared Misc settings entry MusicVolume.
 			Scripts.audioManager.PlayMusic("MenuMusic", Data.Shared["Misc"].d["MusicVolume"].f, -1);
			
			GenericFunctionsScript.Fade ("FromBlackToMenu");
			tracksPanel.SetActive(true);

			Data.skipToTracks = false;
		} else 
		{
			menuPanel.SetActive(true);
		}		
	}
	
	/// <summary>
	/// Content is unlocked before the result is shown. Only "Victory" and "Defeat" start a
	/// sequence, but any result still unlocks, turns pausing off and frees the cursor.
	/// </summary>
	public void EndRace(string aResult, int aPlayer)
	{
		Scripts.audioManager.StopAllSFX ();
		Scripts.audioManager.StopAllMusic ();
		
		
		Scripts.levelScript.UnlockCharactersAndTracks(Data.track, aResult);
		
		switch (aResult) {
		case "Victory":
			Debug.LogWarning("Victory!");
			Scripts.audioManager.PlaySFX ("Jingles/Win", 1f, -1);
			Scripts.audioManager.PlaySFX ("Characters/" + Data.kartPlayerOne + "/" + Data.kartPlayerOne + "Cheer");
			
			StartCoroutine(VictoryInterfaceSequence(aPlayer));

			break;

		case "Defeat":
			Debug.LogWarning("Defeat!");
			Scripts.audioManager.PlaySFX ("Jingles/Lose");
			
			Scripts.audioManager.PlaySFX ("Characters/" + Data.kartPlayerOne + "/" + Data.kartPlayerOne + "Hit");
			
			StartCoroutine(DefeatInterfaceSequence(aPlayer));

			break;
		}
		
		// Turning pausing off stops the pause screen from opening over the results sequence.
		Data.pausingAllowed = false;
		
		Screen.lockCursor = false;
	}
	
	
	/// <summary>
	/// Same as EndRace except that the split-screen coroutines keep the other player's HUD running.
	/// </summary>
	public void EndRaceSplitScreen(string aResult, int aPlayer)
	{
		Scripts.audioManager.StopAllSFX ();
		Scripts.audioManager.StopAllMusic ();
		
		Scripts.levelScript.UnlockCharactersAndTracks(Data.track, aResult);
		
		switch (aResult) {
		case "Victory":
			Debug.LogWarning("Victory!");
			Scripts.audioManager.PlaySFX ("Jingles/Win", 1f, -1);
			Scripts.audioManager.PlaySFX ("Characters/" + Data.kartPlayerOne + "/" + Data.kartPlayerOne + "Cheer");
			
			StartCoroutine(VictoryInterfaceSequenceSplitScreen(aPlayer));

			break;

		case "Defeat":
			Debug.LogWarning("Defeat!");
			Scripts.audioManager.PlaySFX ("Jingles/Lose");
			
			Scripts.audioManager.PlaySFX ("Characters/" + Data.kartPlayerOne + "/" + Data.kartPlayerOne + "Hit");
			
			StartCoroutine(DefeatInterfaceSequenceSplitScreen(aPlayer));
			break;
		}
		
		Data.pausingAllowed = false;
		
		Screen.lockCursor = false;
	}
	
	public IEnumerator VictoryInterfaceSequence(int aPlayer) {

		
		// Hides every child of the HUD, then re-enables the panel root so only the elements
		// switched on below are visible.
		GameObjectExtensions.SetChildrenActiveRecursively(interfacePanel, false);
		interfacePanel.SetActive(true);
		
		Scripts.interfacePanel.playerElement[aPlayer].root.SetActive(true);
		Scripts.interfacePanel.playerElement[aPlayer].itemsParent.SetActive(false);
		Scripts.interfacePanel.playerElement[aPlayer].positionParent.SetActive(false);
		Scripts.interfacePanel.playerElement[aPlayer].lapParent.SetActive(false);
		
		
		string tSpriteName = "CupGoldBig";
		
		// Position 2 gives silver and 3 bronze; any other position, including 1, keeps the gold
		// cup.
		if(GameData.playerData[aPlayer].playerControllerRacePosition == 2) tSpriteName = "CupSilverBig";
		if(GameData.playerData[aPlayer].playerControllerRacePosition == 3) tSpriteName = "CupBronzeBig";

		
		GameObject tFinished = Scripts.interfacePanel.playerElement[aPlayer].finished;
		tFinished.SetActive(true);
		tFinished.transform.FindChild ("CupSprite").GetComponent<UISprite>().spriteName = tSpriteName;
		
		// The finish banner stays up for five seconds before the HUD closes and the results panel,
		// results camera and interstitial appear.
		yield return new WaitForSeconds(5f);
				
		interfacePanel.SetActive(false);
		resultsPanel.SetActive(true);
		
		Scripts.audioManager.PlaySFX ("Interface/Results");
		
		CameraManager.activeCamera.GetComponent<CameraScript>().ShowResultsCamera();
		
		ChartBoostScript.ShowInterstitial("MissionCompleted");
	}
	
	public IEnumerator DefeatInterfaceSequence(int aPlayer) {
		
		GameObjectExtensions.SetChildrenActiveRecursively(interfacePanel, false);
		interfacePanel.SetActive(true);
				
		Scripts.interfacePanel.playerElement[aPlayer].root.SetActive(true);
		Scripts.interfacePanel.playerElement[aPlayer].itemsParent.SetActive(false);
		Scripts.interfacePanel.playerElement[aPlayer].positionParent.SetActive(false);
		Scripts.interfacePanel.playerElement[aPlayer].lapParent.SetActive(false);
		// Shows the race-over element in place of the cup shown on a victory.
		Scripts.interfacePanel.playerElement[aPlayer].raceOver.SetActive(true);
		
		yield return new WaitForSeconds(5f);
		
		interfacePanel.SetActive(false);
		resultsPanel.SetActive(true);
		
		CameraManager.activeCamera.GetComponent<CameraScript>().ShowResultsCamera();
		
		ChartBoostScript.ShowInterstitial("MissionCompleted");
	}
	
	
	
	public IEnumerator VictoryInterfaceSequenceSplitScreen(int aPlayer) {
		
		// Only the characters display and this player's parts are hidden, so the other player's
		// HUD keeps running while they race.
		Scripts.interfacePanel.charactersParent.SetActive (false);
		
		Scripts.interfacePanel.playerElement[aPlayer].root.SetActive(true);
		Scripts.interfacePanel.playerElement[aPlayer].itemsParent.SetActive(false);
		Scripts.interfacePanel.playerElement[aPlayer].positionParent.SetActive(false);
		Scripts.interfacePanel.playerElement[aPlayer].lapParent.SetActive(false);
		Scripts.interfacePanel.playerElement[aPlayer].TimeLabel.SetActive(false);
		
		
		string tSpriteName = "CupGoldBig";
		
		if(GameData.playerData[aPlayer].playerControllerRacePosition == 2) tSpriteName = "CupSilverBig";
		if(GameData.playerData[aPlayer].playerControllerRacePosition == 3) tSpriteName = "CupBronzeBig";

		GameObject tFinished = Scripts.interfacePanel.playerElement[aPlayer].finished;
		tFinished.SetActive(true);
		tFinished.transform.FindChild ("CupSprite").GetComponent<UISprite>().spriteName = tSpriteName;
		
		yield return new WaitForSeconds(5f);
		// The banner is cleared before ShowResultsSplitScreen so it does not remain if the other
		// player is still racing.
		tFinished.SetActive(false);
		
		ShowResultsSplitScreen();
	}
	
	public IEnumerator DefeatInterfaceSequenceSplitScreen(int aPlayer) {
		
		Scripts.interfacePanel.charactersParent.SetActive (false);
		
		
		Scripts.interfacePanel.playerElement[aPlayer].root.SetActive(true);
		Scripts.interfacePanel.playerElement[aPlayer].itemsParent.SetActive(false);
		Scripts.interfacePanel.playerElement[aPlayer].positionParent.SetActive(false);
		Scripts.interfacePanel.playerElement[aPlayer].lapParent.SetActive(false);
		Scripts.interfacePanel.playerElement[aPlayer].TimeLabel.SetActive(false);
		
		
		Scripts.interfacePanel.playerElement[aPlayer].raceOver.SetActive(true);
		
	
		
		yield return new WaitForSeconds(5f);
		
		Scripts.interfacePanel.playerElement[aPlayer].raceOver.SetActive(false);
		ShowResultsSplitScreen ();


	}
	
	public void ShowResultsSplitScreen()
	{
		// Checks player slots 1 and 2. When the first player finishes, this does nothing, so the
		// results appear only when the second player's sequence calls it.
		if(GameData.playerData[1].playerControllerIsFinished == true && GameData.playerData[2].playerControllerIsFinished == true)
		{
			Scripts.audioManager.PlaySFX ("Interface/Results");
			
			// The level state is set to FINISHED only here, once both players are done.
			Scripts.levelScript.levelState = LevelScript.gameState.FINISHED;
			
			interfacePanel.SetActive(false);
			resultsPanel.SetActive(true);
		}
		//else do nothing, wait for other player.
	}
	
	public void LoadTrack() {
		carsPanel.SetActive(false);
		optionsPanel.SetActive(false);
		
		loaderPanel.SetActive(true);
		
		// Loads the preview image from "TrackImages/<track>_Texture", for example
		// "TrackImages/CityTrack1_Texture".
		loaderPanel.transform.FindChild("TrackImageTexture").GetComponent<UITexture>().mainTexture = Loader.LoadTexture ("Shared", "TrackImages/" +  Data.track + "_Texture");
		
		Scripts.audioManager.StopAllMusic();
		
		// The loader panel with its image stays up for three seconds before the scene change.
		Invoke ("LoadLevel", 3.0f);
	}
	
	public void LoadLevel() {
		// Sets the scene flag before loading so the new scene's Start skips the menu branch.
		Data.scene = "Level";
		
		Application.LoadLevel ("Loading");
	}
	
	public void StartGame()
	{
		loaderPanel.SetActive(false);
		interfacePanel.SetActive(true);
		
		pPanelActivated = true;		
	}
	
	/// <summary>
	/// Time.timeScale is global and outlives scene loads, so it is reset to 1 along with the pause
	/// flag before reloading the level.
	/// </summary>
	public void RetryGame() {
		Time.timeScale = 1f;
		Data.pause = false;
		CameraManager.Reset();
		Data.scene = "Level";
		
		Application.LoadLevel ("Game");
	}
	
	public void QuitGame(){
		Time.timeScale = 1f;
		Data.pause = false;
		Data.scene = "Menu";
		CameraManager.Reset();

		
		// Input is locked before reloading so nothing reaches the level while the scene changes to
		// the menu.
		Scripts.inputManager.LockAllInput();
		
		Application.LoadLevel ("Game");
	}
	
	public void pauseGame() {	
		interfacePanel.SetActive(false);
		pausePanel.SetActive(true);
		optionsPanel.SetActive(true);
		
		// While paused, game music drops to the MusicPauseVolume setting; unPauseGame restores
		// MusicVolume.
		Scripts.audioManager.SetMusicVolume("GameMusic", Data.Shared ["Misc"].d ["MusicPauseVolume"].f);
	}

	public void unPauseGame() {	
		interfacePanel.SetActive(true);
		pausePanel.SetActive(false);
		optionsPanel.SetActive(false);
		
		Scripts.audioManager.SetMusicVolume("GameMusic", Data.Shared ["Misc"].d ["MusicVolume"].f);
	}
	
	public void UpdateInterfacePlatform() {
		Debug.Log ("Platform is: " + Data.platform);
		
		Debug.Log ("UpdateInterfaceplatform temp. disbabled");
	}
	
	public void ToggleSound() {

		// The mute flag always flips, but mute and unmute reach only the channels whose Data.sfx
		// or Data.music flag is on.
		Data.muteAllSound = !Data.muteAllSound;
	
		if (Data.muteAllSound) {
			if(Data.sfx)
			{
				Scripts.audioManager.MuteSFX (true);
			}
			if(Data.music)
			{
				Scripts.audioManager.MuteMusic (true);
			}
		} else {
			if(Data.sfx)
			{
				Scripts.audioManager.MuteSFX (false);
			}
			if(Data.music)
			{
				Scripts.audioManager.MuteMusic (false);
			}	
		}
	}
	
	public void DisplayTrophy(int medalNumber) {
		
		Debug.Log ("DisplayTrophy called with medalnumber: " + medalNumber.ToString());

		GameObject[] panelObjectArray;
		// Destroys any trophy popup still tagged TrophyDynamic so only one shows at a time.
		panelObjectArray=GameObject.FindGameObjectsWithTag("TrophyDynamic");
		
		foreach (GameObject panelObject in panelObjectArray) {
			Destroy(panelObject);
		}
		
		GameObject newTrophy;
		Transform transformKeeper;
		string[] trophySprites = new string[] {"AchievementFirstRace", "AchievementLoseRace", "AchievementTime", "AchievementCollectItems", "AchievementHitOpponents", "AchievementTurboPads", "AchievementAllTracks", "AchievementAllCharacters", "AchievementWinRaces", "AchievementFirstPlaceTracks"};
		newTrophy = (GameObject)Instantiate ( trophyPrefab, transform.position, transform.rotation);
		transformKeeper = newTrophy.GetComponent<Transform>();
		// Reparenting keeps the world transform, so local scale and position are set afterwards to
		// place the popup at x = -500 inside the trophies container.
		transformKeeper.parent = trophies.transform;
		newTrophy.transform.localScale = new Vector3 (1, 1, 1);
		newTrophy.transform.localPosition = new Vector3(-500, 0, 0);
		
		// The popup removes itself after three seconds through its AutoDestruct component.
		newTrophy.GetComponent<AutoDestruct>().time=3.0f;
		transformKeeper.Find ("Header").GetComponent<UILabel>().text = Localization.Get("Achievement" + medalNumber.ToString() + "HeaderText");
		transformKeeper.Find ("Description").GetComponent<UILabel>().text = Localization.Get("Achievement" + medalNumber.ToString() + "DescriptionText");
		
		// medalNumber is 1-based: 1 maps to "AchievementFirstRace" and 10 to
		// "AchievementFirstPlaceTracks"; a value outside 1 to 10 indexes past the array and
		// throws.
		transformKeeper.transform.Find("Icon").GetComponent<UISprite>().spriteName = trophySprites[medalNumber-1];
		
		
		//add medal to norronor medal system
		if(GameData.norronorManager!=null)
		{
			// The award id is the medal number plus 5128, so medal 1 sends 5129.
			GameData.norronorManager.giveSilentAward((uint)(medalNumber+5128));
			Debug.Log ("Norronor silent award send with awardId: " + (medalNumber+5128).ToString ());
		}
		else
		{
			Debug.LogError("Trying to send a Norronor silent award, but there's no norronor manager!");
		}

		Scripts.audioManager.PlaySFX ("Interface/Trophy");
		
	}
	
	public void OpenURL(string url) {
		if(Data.clickLinks==false)
		{
			Debug.Log ("InterfaceScript OpenURL called. Globals ClickLinks was false!");
			return;
		}
		string myURL;
		// A value containing a dot is used as the address itself; anything else is treated as a
		// localization key.
		if(url.Contains ("."))
		{
			myURL=url;
		}
		else
		{
			myURL=Localization.Get(url);
		}
		// Backslashes are escaped before quotes so the backslashes added for quotes are not
		// doubled, keeping the URL inside one JavaScript string literal for window.open in a new
		// tab.
		string myEval = "window.open(\"" + (myURL ?? "").Replace("\\", "\\\\").Replace("\"", "\\\"") + "\", \"_blank\")";
		
		Debug.Log ("OpenURL called: myURL: " + url + ",  myEval: " + myEval);
		
		// Only on the web player platforms, two branding values open the link through the page's
		// JavaScript; other brandings and all other platforms use Application.OpenURL.
		if(Application.platform == RuntimePlatform.WindowsWebPlayer || Application.platform == RuntimePlatform.OSXWebPlayer)
		{
			if(Data.branding!="SelriVo" && Data.branding != "Norronor")
			{
				Application.OpenURL(myURL);
			}
			else
			{
				Application.ExternalEval(myEval);
			}
		}
		else
		{
			Application.OpenURL (myURL);
		}

	}
}
