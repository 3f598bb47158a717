/*
 * Tests that each play one job of the game through Harness: a fresh Harness.Start, the Player's
 * text commands (click, key, axis, wait in game seconds), then checks on the printed screen, the
 * engine log and static state such as Data, GameData, TrackData and Scripts. All of that state is
 * static and shared, so every test begins with Harness.Start to reset it, and the assembly runs
 * them one at a time. Start without a kept save wipes PlayerPrefs, so each test sees a first run
 * unless it passes true. The phone test instead runs the Player as its own process with a save
 * folder of its own.
 */
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

/// <summary>
/// One test a job of the game, run the way a player runs it: the Player's scenes and commands.
/// </summary>
public class JobTests
{
	[Fact]
	public void StartUpOpensTheMainMenu()
	{
		Harness.Start();
		string tScreen = Harness.Screen();
		// Start has already run nine game seconds past StartUp, so the menu scene, its music and
		// its panels should all be in the printed screen.
		Assert.Contains("--- Game (Menu)", tScreen);
		Assert.Contains("Music: MenuMusic", tScreen);
		Assert.Contains("[MultiPlayerButton]", tScreen);
		Assert.Contains("OptionsPanel:", tScreen);
		// One play, because Start without aKeepSave deleted PlayerPrefs;
		// SavedProgressIsThereOnTheNextStart expects 2 after a start that keeps the save.
		Assert.Equal(1, GameData.numPlays);
		Assert.True(Scripts.audioManager != null && Scripts.medalsManager != null && Scripts.inputManager != null);
	}

	[Fact]
	public void MenuButtonsOpenTheirPanelsAndAddresses()
	{
		Harness.Start();
		Harness.Do("click AboutButton");
		Assert.Contains("AboutPanel:", Harness.Screen());
		Assert.DoesNotContain("MenuPanel:", Harness.Screen());
		Harness.Do("click AboutBackButton", "click HelpButton");
		Assert.Contains("HelpTwoPlayerPanel:", Harness.Screen());
		Harness.Do("click HelpBackButton", "click MoreGamesButton");
		// MoreGamesButton opens no panel: the menu stays and only the URL call is logged.
		Assert.Contains("MenuPanel:", Harness.Screen());
		Assert.True(Harness.Logged("Application.OpenURL: http://www.example.com/games"));

		// The log is cleared so the checks below see only the second click; clickLinks goes back
		// to its shipped value at the next Harness.Start, which restores the value its static
		// constructor captured.
		Engine.log.Clear();
		Data.clickLinks = false;
		Harness.Do("click MoreGamesButton");
		Assert.True(Harness.Logged("ClickLinks was false"));
		Assert.False(Harness.Logged("Application.OpenURL"));
	}

	[Fact]
	public void OptionsToggleDetailSoundAndFullScreen()
	{
		Harness.Start();
		// The starting full-screen state is read rather than assumed, because the toggle flips
		// whatever it was.
		bool tFullScreen = Screen.fullScreen;
		Harness.Do("click QualityToggleButton", "click AudioToggleButton", "click FullscreenToggleButton");
		Assert.False(Data.highDetails);
		Assert.True(Data.muteAllSound);
		// The default of 1 in GetInt makes this fail if the key was never written, so it proves
		// the toggle saved 0.
		Assert.Equal(0, PlayerPrefs.GetInt("HighDetails", 1));
		Assert.Contains("Music: MenuMusic (muted)", Harness.Screen());
		Assert.Contains("[AudioToggleButton:SoundOffBtn]", Harness.Screen());
		Assert.NotEqual(tFullScreen, Screen.fullScreen);
		// Key F flips full screen back and a second Audio click unmutes; the Replace removes "\r"
		// so the "\n" straight after the music name matches on any line ending, proving "(muted)"
		// is gone.
		Harness.Do("key F", "click AudioToggleButton");
		Assert.Equal(tFullScreen, Screen.fullScreen);
		Assert.Contains("Music: MenuMusic\n", Harness.Screen().Replace("\r", string.Empty));
	}

	[Fact]
	public void TrackChoiceSetsTheTrackAndOpensTheRacers()
	{
		Harness.Start();
		Harness.Do("click PlayButton");
		string tScreen = Harness.Screen();
		Assert.Contains("[WesternTrack1Button]", tScreen);
		Assert.Contains("[WesternTrack3Button: off]", tScreen);
		// Track 3 is off on a fresh save, so clicking it must leave the tracks panel showing
		// rather than move on.
		Harness.Do("click WesternTrack3Button");
		Assert.Contains("TracksPanel:", Harness.Screen());

		Harness.Do("click WesternTrack2Button");
		Assert.Equal("WesternTrack2", Data.track);
		// 180 seconds is the fresh-save time to beat for this track; RuleTests expects the same
		// default for track records.
		Assert.Equal(180f, GameData.timeToBeat);
		Assert.Contains("CarsPanel:", Harness.Screen());
		Harness.Do("click CarsBackButton", "click TracksBackButton");
		Assert.Contains("MenuPanel:", Harness.Screen());
	}

	[Fact]
	public void RacerChoiceLoadsTheTrack()
	{
		Harness.Start();
		Harness.Do("click PlayButton", "click WesternTrack1Button");
		Assert.Contains("[KartCrocButton: off]", Harness.Screen());
		Harness.Do("click KartCatButton");
		Assert.Equal("Cat", Data.kartPlayerOne);
		Assert.Contains("[KartRhinoButton: off]", Harness.Screen());
		// The waits split the load: at 1.6 seconds the loader panel shows the chosen track's
		// image, and 4 seconds later (5.6 in all) the Level scene is loaded with the kart's player
		// component.
		Harness.Do("wait 1.6");
		Assert.Equal("WesternTrack1_Texture", Scripts.interfaceScript.loaderPanel.transform.Find("TrackImageTexture").GetComponent<UITexture>().mainTexture.name);
		Harness.Do("wait 4");
		Assert.Equal("Level", Data.scene);
		Assert.True(Scripts.levelScript.levelLoaded);
		Assert.NotNull(GameObject.Find("KartCat").GetComponent<KartPlayer>());
	}

	[Fact]
	public void RaceSetUpBuildsKartsPickupsAndCameras()
	{
		Harness.Start();
		Harness.Do("click PlayButton", "click WesternTrack1Button", "click KartCatButton", "wait 6");
		// Eight karts in all, exactly one driven by a player, and that player's kart is the last
		// entry, index 7.
		Assert.Equal(8, TrackData.kartList.Count);
		Assert.Single(TrackData.kartList.FindAll(k => !k.controller.isAIController));
		Assert.Equal("Cat", TrackData.kartList[7].controller.controllerCharacter);
		// RuleTests derives this count as the whole part of the path length divided by
		// TrackData.trackStep.
		Assert.Equal(50, TrackData.trackWaypoints.Count);
		Assert.Equal(8, GameObject.FindObjectsOfType(typeof(PickupItem)).Length);
		Assert.Equal(3, GameObject.FindObjectsOfType(typeof(PickupStar)).Length);
		Assert.NotNull(GameObject.Find("DynamicBarrel").GetComponent<ApplyFriction>());
		Assert.NotNull(GameObject.Find("Vent1"));
		Assert.NotNull(TrackData.skyboxCamera.GetComponent<SkyBoxScript>());
		Assert.Contains("CinematicPanel: Header=\"Western 1\"", Harness.Screen());
	}

	[Fact]
	public void CountdownStartsTheRaceSevenSecondsIn()
	{
		Harness.Start();
		// Timeline after the skip: at 3.1 seconds only the first red light is on; at 6.1 the third
		// light is green but the state is still COUNTDOWN; at 7.2 (3.1 + 3 + 1.1) the race has
		// begun with its music and fire button.
		Harness.Do("click PlayButton", "click WesternTrack1Button", "click KartCatButton", "wait 6", "click SkipButton", "wait 3.1");
		Assert.Contains("Light1:CountDownLightRed", Harness.Screen());
		Assert.DoesNotContain("Light2:CountDownLightRed", Harness.Screen());
		Harness.Do("wait 3");
		Assert.Contains("Light3:CountDownLightGreen", Harness.Screen());
		Assert.Equal(LevelScript.gameState.COUNTDOWN, Scripts.levelScript.levelState);
		Harness.Do("wait 1.1");
		Assert.Equal(LevelScript.gameState.RACE, Scripts.levelScript.levelState);
		Assert.Contains("Music: GameMusic", Harness.Screen());
		Assert.Contains("[PrimaryFireButton]", Harness.Screen());
	}

	[Fact]
	public void RacingKartsGoRoundAndAreRanked()
	{
		Harness.Start();
		Harness.ToRace("WesternTrack1", "Cat");
		// Full throttle with half steering for 25 seconds; the test track is a ring, so a steady
		// turn carries the kart round it at least twice.
		Harness.Do("axis Vertical 1", "axis Horizontal 0.5", "wait 25");
		KartController tPlayer = GameObject.Find("KartCat").GetComponent<KartController>();
		Assert.True(tPlayer.laps >= 2);
		List<int> tPlaces = new List<int>();
		foreach (KartScript tKart in TrackData.kartList)
		{
			Assert.True(tKart.controller.laps >= 1);
			tPlaces.Add(tKart.controller.racePosition);
		}
		tPlaces.Sort();
		// Sorting and comparing with 1 to 8 shows the places have no gaps and no duplicates.
		Assert.Equal(new List<int> { 1, 2, 3, 4, 5, 6, 7, 8 }, tPlaces);
		Assert.Contains("LapCounterLabel=\"" + tPlayer.laps + "/3\"", Harness.Screen());

		// A kart 20 under the path is left to fall; 30 under, it is put back on the track.
		Engine.log.Clear();
		// The log is cleared only once, before the loop, so the -20 pass has to come first: it
		// must log nothing, and only the -35 pass may add "Reset Vehicle".
		foreach (float tDepth in new[] { -20f, -35f })
		{
			tPlayer.transform.position = new Vector3(tPlayer.transform.position.x, tDepth, tPlayer.transform.position.z);
			Engine.Frame();
			Assert.Equal(tDepth < -30f, Harness.Logged("Reset Vehicle"));
		}

		// Grass, the first of the track's slow materials, holds the kart to off-road speed.
		GameObject.Find("Road").renderer.material.name = "Grass_Material";
		Harness.Do("wait 3");
		// The check allows any speed from a standstill up to 20, the off-road cap.
		Assert.InRange(tPlayer.GetComponent<KartScript>().currentSpeed, 0f, 20f);
	}

	[Fact]
	public void ItemsAndTrackTilesWork()
	{
		Harness.Start();
		Harness.ToRace("WesternTrack1", "Cat");
		// With cheats on, the keypad keys hand out items: 7 and 3 give a block and a rocket, 5 a
		// shield, 1 a puddle and 2 nitro, each checked right after.
		Data.cheats = true;
		Transform tPlayer = GameObject.Find("KartCat").transform;
		Harness.Do("key Keypad7", "key Keypad3");
		Assert.Single(TrackData.blockList);
		Assert.NotNull(GameObject.Find("ItemRocket1"));
		Harness.Do("key Keypad5");
		Assert.True(tPlayer.Find("Kart/ItemShield_Prefab(Clone)").gameObject.activeSelf);
		Harness.Do("wait 7.5", "key Keypad1");
		Assert.True(tPlayer.Find("Kart/PuddleSplash_PS(Clone)").particleSystem.enableEmission);
		Harness.Do("wait 0.6", "key Keypad2", "wait 0.1");
		Assert.True(GameData.playerData[0].playerControllerNitroEnabled);

		Harness.Do("axis Vertical 1", "axis Horizontal 0.5", "wait 12");
		// Either outcome passes, since which crates or stars the kart drives through in 12 seconds
		// depends on its line.
		Assert.True(GameData.playerData[0].playerControllerItems.Count > 0 || PickupsManager.starsCollected > 0);
	}

	[Fact]
	public void FinishingShowsTheResultsAndStoresProgress()
	{
		Harness.Start();
		Harness.ToRace("WesternTrack2", "Cat");
		Harness.Do("wait 2");
		Harness.WinByCheat();
		// The cheat ends the race at once, and progress (unlocked track, record under 180) is
		// stored before the results panel shows 5.1 seconds later.
		Assert.Equal(LevelScript.gameState.FINISHED, Scripts.levelScript.levelState);
		Assert.Contains("WesternTrack3", GameData.unlockedTracks);
		Assert.True(GameData.trackRecords["WesternTrack2"].f < 180f);
		Harness.Do("wait 5.1");
		Assert.Contains("ResultsPanel:", Harness.Screen());
		Assert.Contains("UnlockedLabel=\"New track unlocked!\"", Harness.Screen());
		Harness.Do("click ContinueButton", "wait 2");
		Assert.Equal("Menu", Data.scene);
		Assert.Contains("TracksPanel: [WesternTrack1Button]", Harness.Screen());
		Assert.Contains("[WesternTrack3Button]", Harness.Screen());

		// Start(true) keeps the save, so track 3 is already unlocked and the results must not show
		// the unlock label a second time.
		Harness.Start(true);
		Harness.ToRace("WesternTrack2", "Cat");
		Harness.WinByCheat();
		Harness.Do("wait 5.1");
		Assert.Contains("ResultsPanel:", Harness.Screen());
		Assert.DoesNotContain("UnlockedLabel", Harness.Screen());
	}

	[Fact]
	public void PauseResumeRetryAndQuit()
	{
		Harness.Start();
		Harness.ToRace("WesternTrack1", "Cat");
		Harness.Do("key Escape");
		Assert.True(Data.pause);
		// Pausing stops game time, so timeScale is 0 until Resume sets it back to 1.
		Assert.Equal(0f, Time.timeScale);
		Assert.Contains("PausePanel:", Harness.Screen());
		Harness.Do("click ResumeButton");
		Assert.False(Data.pause);
		Assert.Equal(1f, Time.timeScale);
		Harness.Do("click PauseButton", "click RetryButton", "wait 1");
		Assert.Equal("Level", Data.scene);
		Assert.Equal(LevelScript.gameState.INTRO, Scripts.levelScript.levelState);
		Harness.Do("wait 13", "click PauseButton", "click QuitButton");
		Assert.Contains("ConfirmationPanel:", Harness.Screen());
		// No closes the confirmation and returns to the pause panel; only Yes after a second Quit
		// goes back to the menu.
		Harness.Do("click NoButton");
		Assert.Contains("PausePanel:", Harness.Screen());
		Harness.Do("click QuitButton", "click YesButton", "wait 1");
		Assert.Equal("Menu", Data.scene);
		Assert.Contains("MenuPanel:", Harness.Screen());
	}

	[Fact]
	public void SplitScreenRacesTwoPlayers()
	{
		Harness.Start();
		// Two racers make ToRace start from MultiPlayerButton and pick both karts.
		Harness.ToRace("WesternTrack1", "Cat", "Rhino");
		Assert.True(GameData.splitScreen);
		Assert.Equal("Rhino", Data.kartPlayerTwo);
		Assert.Equal(2, TrackData.kartList.FindAll(k => !k.controller.isAIController).Count);
		Assert.Equal(2, CameraManager.cameraList.Count);
		// Each camera takes half the screen: the first starts at x 0.5 and the second is 0.5 wide.
		Assert.Equal(0.5f, CameraManager.cameraList[0].camera.rect.x);
		Assert.Equal(0.5f, CameraManager.cameraList[1].camera.rect.width);
		Assert.Contains("PlayerSprite:P2Small", Harness.Screen());

		Harness.Do("axis Vertical 1", "axis Horizontal 0.5", "wait 60");
		// The two players are at indices 1 and 2 of playerData here, while the single-player tests
		// read index 0.
		Assert.True(GameData.playerData[1].playerControllerIsFinished && GameData.playerData[2].playerControllerIsFinished);
		Harness.Do("wait 5.1");
		Assert.Contains("ResultsPanel:", Harness.Screen());
		// Both beat the time to beat.
		Assert.Equal(2, Regex.Matches(Harness.Screen(), "NewRecordLabel=").Count);
	}

	[Fact]
	public void FirstWinGivesItsTrophyOnce()
	{
		Harness.Start();
		Harness.ToRace("WesternTrack1", "Cat");
		Harness.WinByCheat();
		Assert.Contains("Header=\"First Race\"", Harness.Screen());
		// The first win sets the medal's flag and shows its trophy header; on a second run with
		// the save kept the flag stays set and the header does not come back.
		Assert.True(GameData.medalProgression["1"].b);

		Harness.Start(true);
		Harness.ToRace("WesternTrack1", "Cat");
		Harness.WinByCheat();
		Assert.True(GameData.medalProgression["1"].b);
		Assert.DoesNotContain("Header=\"First Race\"", Harness.Screen());
	}

	[Fact]
	public void NorronorPortalTakesScoresBoardsAndAwards()
	{
		// The branding argument replaces the shipped branding for this start only, which creates
		// the portal manager and its badge.
		Harness.Start(false, "Norronor");
		Assert.NotNull(GameData.norronorManager);
		Assert.Contains("BrandingBadge:NorronorBadge", Harness.Screen());
		Harness.Do("click LeaderboardsButton");
		Assert.True(Harness.Logged("leaderboard 1"));
		Harness.ToRace("WesternTrack1", "Cat");
		Harness.WinByCheat();
		Harness.Do("wait 5.1", "click SubmitButton");
		// Submitting sends one score, starting with "1:", and removes the submit button, leaving
		// the overlay until its own button closes it.
		Assert.Single(GameData.norronorManager.scores);
		Assert.StartsWith("1:", GameData.norronorManager.scores[0]);
		Assert.Contains(5129u, GameData.norronorManager.awards);
		Assert.DoesNotContain("[SubmitButton]", Harness.Screen());
		Assert.Contains("OverlayPanel:", Harness.Screen());
		Harness.Do("click OverlayButton");
		Assert.DoesNotContain("OverlayPanel:", Harness.Screen());
	}

	[Fact]
	public void SavedProgressIsThereOnTheNextStart()
	{
		Harness.Start();
		Harness.ToRace("WesternTrack2", "Cat");
		Harness.WinByCheat();
		// After the win the test returns to the menu and mutes sound, so the next kept-save start
		// must show the unlock, the record, the mute and a play count of 2.
		Harness.Do("wait 5.1", "click ContinueButton", "wait 2", "click TracksBackButton", "wait 6", "click AudioToggleButton");

		Harness.Start(true);
		Assert.Contains("WesternTrack3", GameData.unlockedTracks);
		Assert.Contains("WesternTrack2", GameData.setTrackRecords);
		Assert.Equal(2, GameData.numPlays);
		Assert.True(Data.muteAllSound);
		Harness.Do("click PlayButton");
		Assert.Contains("[WesternTrack3Button]", Harness.Screen());
	}

	[Fact]
	public void LoadingScreenShowsTheSplashAndItsButtons()
	{
		Harness.Start();
		// The splash flag is set before the Loading level is loaded directly, outside the normal
		// start.
		Data.splash = true;
		Application.LoadLevel("Loading");
		Harness.Do("wait 1.5");
		Assert.Contains("SplashPanel: Splash:BrandingSplash, [BrandingSplashButton]", Harness.Screen());
		Harness.Do("click BrandingSplashButton");
		Assert.True(Harness.Logged("Application.OpenURL: http://www.example.com/"));
		Harness.Do("wait 3.5");
		// After 5 seconds in all (1.5 + 3.5) the loading screen hands over to the Game level.
		Assert.Equal("Game", Application.loadedLevelName);
	}

	[Fact]
	public void CamerasFollowTheKartAndShowTheTelevisionShot()
	{
		Harness.Start();
		Harness.ToRace("WesternTrack1", "Cat");
		Harness.Do("axis Vertical 1", "axis Horizontal 0.5", "wait 3");
		Transform tCamera = CameraManager.GetActiveCamera().transform;
		Transform tKart = GameObject.Find("KartCat").transform;
		// The chase camera sits 4 to 9 units from the kart and behind it: the vector from kart to
		// camera points against the kart's forward, so the dot product is negative.
		Assert.InRange(Vector3.Distance(tCamera.position, tKart.position), 4f, 9f);
		Assert.True(Vector3.Dot(tCamera.position - tKart.position, tKart.forward) < 0f);
		Assert.Equal(tCamera.rotation.eulerAngles, TrackData.skyboxCamera.transform.rotation.eulerAngles);
		// Holding LookBack for a second puts the camera in front of the kart, turning the dot
		// product positive.
		Harness.Do("axis LookBack 1", "wait 1");
		Assert.True(Vector3.Dot(tCamera.position - tKart.position, tKart.forward) > 0f);

		Harness.WinByCheat();
		Harness.Do("wait 5.1");
		Assert.True(tCamera.GetComponent<CameraScript>().showResultsCamera);

		// A track with no intro cameras goes straight to the countdown, the player's view on.
		System.Action<string> tBuild = (System.Action<string>)System.Delegate.CreateDelegate(typeof(System.Action<string>),
			typeof(Scenes).GetMethod("BuildTrack", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static));
		// tBuild is the private Scenes.BuildTrack, got by reflection; this replacement builds the
		// track as usual, then destroys both intro camera objects, so the track has no intro
		// cameras.
		Engine.RegisterScene("WesternTrack2", n => { tBuild(n); foreach (string d in new[] { "CameraAnimation01", "CameraAnimation02" }) { Object.DestroyImmediate(GameObject.Find(d)); } });
		// The finally puts the plain builder back even when an assert fails, since the scene
		// registration is shared by every later test.
		try
		{
			Harness.Start();
			Harness.Do("click PlayButton", "click WesternTrack2Button", "click KartCatButton", "wait 6");
			Assert.Empty(TrackData.introCameraList);
			Assert.True(CameraManager.GetActiveCamera().camera.enabled);
		}
		finally { Engine.RegisterScene("WesternTrack2", tBuild); }
	}

	[Fact]
	public void InterfaceHelpersResizeMoveAndHide()
	{
		Harness.Start();
		// At 1280 wide the menu panel is scaled 0.5; at 600 wide it falls to the lowest band,
		// 0.25, and the resolution is then set back for later tests.
		Assert.Equal(0.5f, Scripts.interfaceScript.menuPanel.transform.localScale.x);
		Screen.SetResolution(600, 400, false);
		Harness.Do("wait 0.1");
		Assert.Equal(0.25f, Scripts.interfaceScript.menuPanel.transform.localScale.x);
		Screen.SetResolution(1280, 720, false);

		Harness.Start(false, "SelriVo");
		// With a different branding the default branding button is off and that brand's own button
		// shows its logo.
		Assert.Contains("[BrandingButton:Empty: off], [SelriVoBrandingButton:SelriVoLogo]", Harness.Screen());

		Harness.Start(false, "Norronor");
		Assert.Equal(new Vector3(-400f, -250f, 0f), GameObject.Find("BrandingButton").transform.localPosition);
	}

	[Fact]
	public void SceneComponentsDoTheirPart()
	{
		Harness.Start();
		Harness.ToRace("WesternTrack1", "Cat");
		Assert.True(RenderSettings.fog);
		// Non-zero texture offsets and a turned skybox show that the scene's animating components
		// ran during the race.
		Assert.NotEqual(Vector2.zero, GameObject.Find("TurboPad").renderer.material.mainTextureOffset);
		Assert.NotEqual(0f, GameObject.Find("WesternTrack1Skybox_Prefab").transform.eulerAngles.y);
		Assert.NotEqual(Vector2.zero, GameObject.Find("Crowd").renderer.material.GetTextureOffset("_MainTex"));

		GameObject tFollower = new GameObject("Follower");
		// A frame after Initialize the follower sits exactly one unit above the kart it follows.
		tFollower.AddComponent<FollowPositionScript>().Initialize(GameObject.Find("KartCat"), Vector3.up);
		Harness.Do("wait 0.1");
		Assert.Equal(GameObject.Find("KartCat").transform.position + Vector3.up, tFollower.transform.position);

		GameObject tKept = new GameObject("Kept");
		tKept.AddComponent<DontDestroyMe>();
		// DontDestroyMe keeps the object through the level load, and the delayed Destroy removes
		// it later: it is still there after 1 second and gone by 5.5, while the follower does not
		// survive the load.
		tKept.AddComponent<Destroy>().DestroyMeDelayed();
		// Setting the scene to Menu before loading Game makes that load build the menu.
		Data.scene = "Menu";
		Application.LoadLevel("Game");
		Harness.Do("wait 1");
		Assert.NotNull(GameObject.Find("Kept"));
		Assert.Null(GameObject.Find("Follower"));
		Harness.Do("wait 4.5");
		Assert.Null(GameObject.Find("Kept"));
	}

	[Fact]
	public void VehicleComponentsLimitSpeedAndHoldTheirWheels()
	{
		Harness.Start();
		Harness.ToRace("WesternTrack1", "Cat");
		GameObject tCar = GameObject.CreatePrimitive(PrimitiveType.Cube);
		// A cube on the ring, 3 up and moving at 100 sideways; after a tenth of a second its speed
		// must be at most maxVelocity and above 1.
		tCar.transform.position = new Vector3(0f, 3f, Scenes.TrackRadius);
		tCar.AddComponent<Rigidbody>().velocity = new Vector3(100f, 0f, 0f);
		VelocityLimiterMCar tLimiter = tCar.AddComponent<VelocityLimiterMCar>();
		Harness.Do("wait 0.1");
		Assert.InRange(tCar.rigidbody.velocity.magnitude, 1f, tLimiter.maxVelocity + 0.01f);

		GameObject tWheel = new GameObject("Wheel");
		WheelAlignMCar tAlign = tWheel.AddComponent<WheelAlignMCar>();
		tAlign.CorrespondingCollider = new GameObject("WheelCollider").AddComponent<WheelCollider>();
		tAlign.CorrespondingCollider.transform.position = new Vector3(0f, 0.6f, Scenes.TrackRadius);
		Harness.Do("wait 0.1");
		// The wheel is moved to follow its collider, which was put 0.6 up, and has to end within
		// 0.01 of 0.5.
		Assert.InRange(tWheel.transform.position.y, 0.49f, 0.51f);

		// The arcade kart takes the throttle on the road, and none once it has left the ground
		// (the step that lifts it still counts the last contact).
		GameObject tArcade = new GameObject("ArcadeKart");
		tArcade.transform.position = new Vector3(0f, 1f, -Scenes.TrackRadius);
		// The arcade kart borrows the player's controller, so the Vertical axis command reaches it
		// as throttle.
		tArcade.AddComponent<NewKartScript>().controller = GameObject.Find("KartCat").GetComponent<KartController>();
		Harness.Do("axis Vertical 1", "wait 0.5");
		Assert.True(tArcade.rigidbody.velocity.magnitude > 5f);
		tArcade.transform.position += Vector3.up * 100f;
		tArcade.rigidbody.velocity = Vector3.zero;
		Engine.Frame();
		// The horizontal speed is measured after the frame that lifted the kart, since that frame
		// may still push it; the next 0.5 seconds in the air must leave that speed unchanged to
		// one decimal place.
		float tAirSpeed = new Vector3(tArcade.rigidbody.velocity.x, 0f, tArcade.rigidbody.velocity.z).magnitude;
		Harness.Do("wait 0.5");
		Assert.Equal(tAirSpeed, new Vector3(tArcade.rigidbody.velocity.x, 0f, tArcade.rigidbody.velocity.z).magnitude, 1);
	}

	[Fact]
	public void UtilityComponentsDoTheirPart()
	{
		Harness.Start();
		GameObject tObject = new GameObject("Widget");
		UILabel tLabel = tObject.AddComponent<UILabel>();
		Blink tBlink = tObject.AddComponent<Blink>();
		tObject.AddComponent<LocTest>();
		tObject.AddComponent<MessengerHelper>();
		tObject.AddComponent<MouseLook>();
		Input.SetAxis("Mouse X", 2f);
		// Mouse X at 2 turns MouseLook's yaw to 300 degrees (that is, -60) in 0.6 seconds, by
		// which time Blink has hidden the label; it shows again by 1.4 seconds in all.
		Harness.Do("wait 0.6");
		Assert.False(tLabel.enabled);
		Assert.Equal(300f, tObject.transform.localEulerAngles.y, 1);
		Harness.Do("key L");
		Assert.True(Harness.Logged("Start"));
		Harness.Do("wait 0.8");
		Assert.True(tLabel.enabled);

		GameObject tHidden = new GameObject("Hidden");
		tHidden.AddComponent<Hide>();
		tHidden.AddComponent<AutoDestruct>();
		// HideMe deactivates the object; it is turned back on so AutoDestruct can run, and after
		// 2.1 seconds Unity's null check on the destroyed object is true while Widget is left in
		// place.
		tHidden.SendMessage("HideMe");
		Assert.False(tHidden.activeSelf);
		tHidden.SetActive(true);
		Harness.Do("wait 2.1");
		Assert.True(tHidden == null);
		Assert.NotNull(GameObject.Find("Widget"));
	}

	[Fact]
	public void APhoneAsksForAdsAndSteersByTouch()
	{
		// A random temporary folder holds the phone's save for both runs and is deleted at the
		// end.
		string tSave = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
		// The first phone run asks for no interstitial; the second, sharing the save, asks at
		// StartUp and again at StartFromDock after going to the background and back.
		string tFirst = Harness.Phone(tSave, "wait 9", "show");
		Assert.DoesNotContain("interstitial asked for", tFirst);
		Assert.Contains("OptionsPanel: [AchievementsButton], [AudioToggleButton:SoundOnBtn], [HelpButton], [SettingsButton]", tFirst);

		string tSecond = Harness.Phone(tSave, "wait 9", "background", "foreground", "click PlayButton", "click WesternTrack1Button", "click KartCatButton",
			"wait 6", "click SkipButton", "wait 8.2", "touch 0.5 1", "wait 3", "show");
		Assert.Contains("interstitial asked for at StartUp, none shown", tSecond);
		Assert.Contains("interstitial asked for at StartFromDock", tSecond);
		// The speed is read from the printed P1 status line after touching at 0.5, 1 for 3
		// seconds, and must be above 10.
		Assert.True(int.Parse(Regex.Match(tSecond, @"P1 +lap \S+ +progress \S+ +speed +(\d+)").Groups[1].Value) > 10);
		Directory.Delete(tSave, true);
	}
}
