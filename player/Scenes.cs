/*
 * Builds every scene in code when Engine loads it by name, using "*" for any name that is not
 * StartUp, Loading or Game. The builders create named GameObjects and hand them to the scripts'
 * public fields, which the scripts would otherwise get from scene files. Obj, Panel, Label, Sprite
 * and Button make the pieces, and Panel adds each UIPanel to the shared pPanels list. BuildGame
 * clears that list at its start and gives it to ResizePanels at its end. The track builder makes
 * five root prefabs named after the track, all laid out around one ring through RingPoint and
 * RingFacing.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The scenes, built at run time in place of the editor's scene files: only the objects that the
/// scripts look up or bind, with blank art. StartUp, Loading and Game are the game's scenes; any
/// other name is a track, built as a placeholder ring road.
/// </summary>
public static class Scenes
{
	/// <summary>
	/// Index i of Racers names the i-th kart button, the key Alpha(i+1), the Car(i+1)Selector
	/// sprite and a HUD character sprite.
	/// </summary>
	public static readonly string[] Racers = { "Rhino", "Flamingo", "Cat", "Croc", "Dog", "GuineaPig", "Baboon", "Pig", "Parrot" };
	/// <summary>
	/// Index i of Tracks names the i-th track button and its Track(i+1)Selector, and the name is
	/// also the button's localize key.
	/// </summary>
	public static readonly string[] Tracks = { "WesternTrack1", "WesternTrack2", "WesternTrack3", "CityTrack1", "CityTrack3", "FarmTrack3", "JurassicTrack1", "JurassicTrack2", "JurassicTrack4" };

	/// <summary>
	/// The placeholder track: a ring road driven clockwise, its start line at the top.
	/// </summary>
	public const float TrackRadius = 80f;
	/// <summary>
	/// With a radius of 80, the road runs between radius 70 and radius 90, and the invisible walls
	/// stand on those two circles.
	/// </summary>
	public const float TrackHalfWidth = 10f;

	public static void Register()
	{
		Engine.RegisterScene("StartUp", BuildStartUp);
		Engine.RegisterScene("Loading", BuildLoading);
		Engine.RegisterScene("Game", BuildGame);
		Engine.RegisterScene("*", BuildTrack);
	}

	static GameObject Obj(GameObject aParent, string aName, bool anActive = true)
	{
		// The child copies its parent's layer only here, at creation, so a parent's layer must be
		// set before its children are made. A null parent gives a root object.
		GameObject tObject = new GameObject(aName);
		if (aParent != null)
		{
			tObject.transform.parent = aParent.transform;
			tObject.layer = aParent.layer;
		}
		tObject.SetActive(anActive);
		return tObject;
	}

	/// <summary>
	/// Loading's panels are added here as well. BuildGame clears the list first, so ResizePanels
	/// gets only the Game panels.
	/// </summary>
	static List<UIPanel> pPanels = new List<UIPanel>();

	static GameObject Panel(GameObject aParent, string aName, bool anActive = false)
	{
		// Panels start inactive by default, while Obj, Label and Sprite start active.
		GameObject tPanel = Obj(aParent, aName, anActive);
		pPanels.Add(tPanel.AddComponent<UIPanel>());
		return tPanel;
	}

	static UILabel Label(GameObject aParent, string aName, string aText = "", bool anActive = true)
	{
		UILabel tLabel = Obj(aParent, aName, anActive).AddComponent<UILabel>();
		tLabel.text = aText;
		return tLabel;
	}

	static UISprite Sprite(GameObject aParent, string aName, string aSprite = "", bool anActive = true)
	{
		UISprite tSprite = Obj(aParent, aName, anActive).AddComponent<UISprite>();
		tSprite.spriteName = aSprite;
		return tSprite;
	}

	/// <summary>
	/// A button NGUI can click: a collider, a sprite and a message to the target's OnButton.
	/// </summary>
	static GameObject Button(GameObject aParent, string aName, GameObject aTarget, bool anActive = true)
	{
		GameObject tButton = Obj(aParent, aName, anActive);
		// The box collider is what lets Program's Pressable accept the button.
		tButton.AddComponent<BoxCollider>();
		// The sprite is named after the button, which Show reads as the button's plain state.
		tButton.AddComponent<UISprite>().spriteName = aName;
		UIButtonMessage tMessage = tButton.AddComponent<UIButtonMessage>();
		tMessage.target = aTarget;
		tMessage.functionName = "OnButton";
		return tButton;
	}

	static void BuildStartUp(string aScene)
	{
		// StartUp is a single object carrying StartUpScript.
		new GameObject("StartUp").AddComponent<StartUpScript>();
	}

	static void BuildLoading(string aScene)
	{
		GameObject tLoader = new GameObject("Loader");
		LoaderScript tScript = tLoader.AddComponent<LoaderScript>();
		// The loader camera starts inactive. BackgroundPanel starts active, and the loader and
		// splash panels start hidden.
		tScript.loaderCamera = Obj(tLoader, "LoaderCamera", false);
		tScript.loaderCamera.AddComponent<Camera>();
		tScript.backgroundPanel = Panel(tLoader, "BackgroundPanel", true);
		Sprite(tScript.backgroundPanel, "Background", "LoaderBackground");
		tScript.loaderPanel = Panel(tLoader, "LoaderPanel");
		Label(tScript.loaderPanel, "LoadingLabel", "Loading");
		tScript.loadingBar = Sprite(tScript.loaderPanel, "LoadingBar", "LoadingBar").gameObject;
		// The Loader's buttons target the Loader object, so their OnButton message goes to
		// LoaderScript.
		tScript.aButton = Button(tScript.loaderPanel, "BrandingButton", tLoader);
		tScript.splashPanel = Panel(tLoader, "SplashPanel");
		Sprite(tScript.splashPanel, "Splash", "BrandingSplash");
		Button(tScript.splashPanel, "BrandingSplashButton", tLoader);
	}

	static void BuildGame(string aScene)
	{
		// The level comes first, so a track that is set up is switched to in the same frame.
		new GameObject("Level").AddComponent<LevelScript>();

		// The list still holds the panels made for the Loading scene, so it is cleared here.
		pPanels.Clear();
		GameObject tInterface = new GameObject("Interface");
		// The layer is set before any child is made, because Obj copies the parent's layer only at
		// creation. Set later, the panels would keep the default layer.
		tInterface.layer = LayerMask.NameToLayer("Interface");
		InterfaceScript tScript = tInterface.AddComponent<InterfaceScript>();

		tScript.cinematicPanel = Panel(tInterface, "CinematicPanel");
		UILabel tHeader = Label(tScript.cinematicPanel, "Header");
		tHeader.gameObject.AddComponent<UILocalize>();
		Label(tHeader.gameObject, "ShadowHeader").gameObject.AddComponent<UILocalize>();
		tScript.timeToBeat = Label(tScript.cinematicPanel, "TimeToBeat");
		Button(tScript.cinematicPanel, "SkipButton", tInterface);

		BuildMenu(tInterface, tScript);
		BuildOptions(tInterface, tScript);

		tScript.aboutPanel = Panel(tInterface, "AboutPanel");
		Label(tScript.aboutPanel, "AboutText", "A kart racing game");
		Button(tScript.aboutPanel, "AboutBackButton", tInterface);
		tScript.achievementsPanel = Panel(tInterface, "AchievementsPanel");
		Button(tScript.achievementsPanel, "AchievementsBackButton", tInterface);
		tScript.settingsPanel = Panel(tInterface, "SettingsPanel");
		Button(tScript.settingsPanel, "SettingsBackButton", tInterface);
		tScript.helpPanel = Panel(tInterface, "HelpPanel");
		Label(tScript.helpPanel, "HelpText", "Steer, throttle, Z jumps and drifts");
		Button(tScript.helpPanel, "HelpBackButton", tInterface);
		tScript.helpTwoPlayerPanel = Panel(tInterface, "HelpTwoPlayerPanel");
		Label(tScript.helpTwoPlayerPanel, "HelpText", "Two players share the screen");
		// HelpText and HelpBackButton repeat the names used in HelpPanel. Program finds objects by
		// name among active ones, so which one a command reaches depends on the panel being shown.
		Button(tScript.helpTwoPlayerPanel, "HelpBackButton", tInterface);

		BuildTracks(tInterface, tScript);
		BuildCars(tInterface, tScript);

		tScript.loaderPanel = Panel(tInterface, "LoaderPanel");
		// LoadingBar is a plain holder for the fill sprite. TrackImageTexture carries a UITexture
		// and no sprite.
		Sprite(Obj(tScript.loaderPanel, "LoadingBar"), "LoadingBarFill", "LoadingBarFill");
		Obj(tScript.loaderPanel, "TrackImageTexture").AddComponent<UITexture>();

		tScript.overlayPanel = Panel(tInterface, "OverlayPanel");
		Button(tScript.overlayPanel, "OverlayButton", tInterface);
		tScript.pausePanel = Panel(tInterface, "PausePanel");
		Label(tScript.pausePanel, "PausedLabel", "Paused");
		Button(tScript.pausePanel, "ResumeButton", tInterface);
		Button(tScript.pausePanel, "RetryButton", tInterface);
		Button(tScript.pausePanel, "QuitButton", tInterface);
		tScript.ConfirmationPanel = Panel(tInterface, "ConfirmationPanel");
		Label(tScript.ConfirmationPanel, "QuestionLabel", "Quit the race?");
		Button(tScript.ConfirmationPanel, "YesButton", tInterface);
		Button(tScript.ConfirmationPanel, "NoButton", tInterface);

		BuildResults(tInterface, tScript);
		tScript.gameOverPanel = Panel(tInterface, "GameOverPanel");
		tScript.trophiesPanel = Panel(tInterface, "TrophiesPanel");
		tScript.trophies = Obj(tScript.trophiesPanel, "Trophies");
		// With the "as" cast, a missing or non-GameObject resource leaves trophyPrefab null.
		tScript.trophyPrefab = Resources.Load("Shared/2D/TrophyPopup_Prefab") as GameObject;

		BuildHud(tInterface, tScript);
		tScript.fadePanel = Panel(tInterface, "FadePanel");

		ResizePanels tResize = tInterface.AddComponent<ResizePanels>();
		// The list is copied only after BuildHud and FadePanel, so every panel made in this
		// builder is included. A panel made after this line would be left out.
		tResize.resizePanels = pPanels.ToArray();

		// Program's touch command finds the stick by this name, and only while it is active.
		new GameObject("Joystick").AddComponent<EasyJoystick>();
	}

	static void BuildMenu(GameObject anInterface, InterfaceScript aScript)
	{
		aScript.menuPanel = Panel(anInterface, "MenuPanel");
		MenuPanel tMenu = aScript.menuPanel.AddComponent<MenuPanel>();
		tMenu.background = Sprite(aScript.menuPanel, "Background", "MenuBackground").gameObject;
		tMenu.mainMenuBackgroundTexture = Obj(aScript.menuPanel, "MainMenuBackgroundTexture");
		tMenu.mainMenuBackgroundTexture.AddComponent<UITexture>();
		Sprite(aScript.menuPanel, "Logo", "Logo");
		Label(aScript.menuPanel, "SmallPrint", "Placeholder art");
		tMenu.brandingBadge = Sprite(aScript.menuPanel, "BrandingBadge", "NorronorBadge").gameObject;

		// This BrandingButton also carries a label with a localize key. Its name repeats the one
		// in InterfacePanel.
		GameObject tBranding = Button(aScript.menuPanel, "BrandingButton", anInterface);
		tBranding.AddComponent<UILabel>();
		tBranding.AddComponent<UILocalize>().key = "MoreGamesText";
		tBranding.AddComponent<BrandingButtonSelriVo>();
		Retransform tRetransform = tBranding.AddComponent<Retransform>();
		tRetransform.branding = "Norronor";
		tRetransform.platform = string.Empty;
		tRetransform.newPosition = new Vector3(-400f, -250f, 0f);
		tRetransform.newScale = Vector3.one;
		tMenu.brandingButton = tBranding;

		tMenu.menuButtons = Obj(aScript.menuPanel, "MenuButtons");
		// SinglePlayer and MultiPlayer each hold a PlayButton with the same name, so a command
		// reaches whichever of them is active.
		GameObject tSingle = Obj(tMenu.menuButtons, "SinglePlayer");
		Button(tSingle, "PlayButton", anInterface);
		GameObject tMulti = Obj(tMenu.menuButtons, "MultiPlayer");
		Button(tMulti, "PlayButton", anInterface);
		Button(tMulti, "MultiPlayerButton", anInterface);
		Button(tMenu.menuButtons, "AboutButton", anInterface);
		Button(tMenu.menuButtons, "MoreGamesButton", anInterface);
	}

	static void BuildOptions(GameObject anInterface, InterfaceScript aScript)
	{
		aScript.optionsPanel = Panel(anInterface, "OptionsPanel");
		OptionsPanel tOptions = aScript.optionsPanel.AddComponent<OptionsPanel>();
		// OptionsPanel keeps the UISprite of each button. Show prints a sprite name next to a
		// button only when it differs from the button's name.
		tOptions.AchievementsButton = Button(aScript.optionsPanel, "AchievementsButton", anInterface).GetComponent<UISprite>();
		tOptions.AudioToggleButton = Button(aScript.optionsPanel, "AudioToggleButton", anInterface).GetComponent<UISprite>();
		tOptions.FullscreenToggleButton = Button(aScript.optionsPanel, "FullscreenToggleButton", anInterface).GetComponent<UISprite>();
		tOptions.HelpButton = Button(aScript.optionsPanel, "HelpButton", anInterface).GetComponent<UISprite>();
		tOptions.LeaderboardsButton = Button(aScript.optionsPanel, "LeaderboardsButton", anInterface).GetComponent<UISprite>();
		tOptions.QualityToggleButton = Button(aScript.optionsPanel, "QualityToggleButton", anInterface).GetComponent<UISprite>();
		Button(aScript.optionsPanel, "SettingsButton", anInterface);
	}

	static void BuildTracks(GameObject anInterface, InterfaceScript aScript)
	{
		aScript.tracksPanel = Panel(anInterface, "TracksPanel");
		TracksPanel tTracks = aScript.tracksPanel.AddComponent<TracksPanel>();
		// TracksPanel.TrackButton must already have at least Tracks.Length slots, 9 here, or the
		// assignment below throws.
		for (int i = 0; i < Tracks.Length; i++)
		{
			// For i = 0 this makes WesternTrack1Button with a child Track1Selector.
			GameObject tButton = Button(aScript.tracksPanel, Tracks[i] + "Button", anInterface);
			Label(tButton, "TrackName").gameObject.AddComponent<UILocalize>().key = Tracks[i];
			Sprite(tButton, "Track" + (i + 1) + "Selector", "TrackSelector");
			Sprite(tButton, "LockedIcon", "Lock");
			Sprite(tButton, "NewIcon", "NewIcon");
			Sprite(tButton, "StopwatchIcon", "Stopwatch");
			tTracks.TrackButton[i] = tButton;
		}
		Button(aScript.tracksPanel, "TracksBackButton", anInterface);
	}

	static void BuildCars(GameObject anInterface, InterfaceScript aScript)
	{
		aScript.carsPanel = Panel(anInterface, "CarsPanel");
		CarsPanel tCars = aScript.carsPanel.AddComponent<CarsPanel>();
		tCars.CollectedStars = Label(aScript.carsPanel, "CollectedStars");
		for (int i = 0; i < Racers.Length; i++)
		{
			GameObject tButton = Button(aScript.carsPanel, "Kart" + Racers[i] + "Button", anInterface);
			// Racer i gets key Alpha(i+1), e.g. the Rhino gets Alpha1. KeyCode stops at Alpha9, so
			// a tenth racer would make Enum.Parse throw.
			tButton.AddComponent<KeyButton>().key = (KeyCode)System.Enum.Parse(typeof(KeyCode), "Alpha" + (i + 1));
			Sprite(tButton, "Car" + (i + 1) + "Selector", "CarSelector");
			// UnlockStarsLabel sits under the LockedIcon sprite, so hiding the icon hides the
			// label too.
			Label(Sprite(tButton, "LockedIcon", "Lock").gameObject, "UnlockStarsLabel");
			Label(tButton, "CarName", Racers[i]);
			Sprite(tButton, "NewIcon", "NewIcon");
			Sprite(tButton, "CharacterSprite", "Character" + Racers[i]);
			Sprite(tButton, "SelectedPlayerSprite");
			tCars.CarButton[i] = tButton;
		}
		Button(aScript.carsPanel, "CarsBackButton", anInterface);
	}

	static void BuildResults(GameObject anInterface, InterfaceScript aScript)
	{
		aScript.resultsPanel = Panel(anInterface, "ResultsPanel");
		ResultsPanel tResults = aScript.resultsPanel.AddComponent<ResultsPanel>();
		aScript.resultsPanelScript = tResults;
		tResults.Header = Label(aScript.resultsPanel, "Header");
		tResults.Header.gameObject.AddComponent<UILocalize>();
		tResults.HeaderShadow = Label(aScript.resultsPanel, "HeaderShadow");
		tResults.HeaderShadow.gameObject.AddComponent<UILocalize>();
		GameObject tCup = Obj(aScript.resultsPanel, "Cup");
		tResults.cup = Sprite(tCup, "CupSprite");
		tResults.cupShadow = Sprite(tCup, "CupShadow");
		Obj(aScript.resultsPanel, "CharacterResults");
		tResults.CharacterResult = Resources.Load("Shared/2D/CharacterResult_Prefab") as GameObject;
		tResults.CollectedStars = Label(aScript.resultsPanel, "CollectedStars");
		tResults.targetTime = Label(aScript.resultsPanel, "TargetTime");
		tResults.time = Label(aScript.resultsPanel, "Time");
		// NewRecord and the three unlock windows start inactive.
		tResults.newRecord = Obj(aScript.resultsPanel, "NewRecord", false);
		tResults.unlockedWindowCenter = Obj(aScript.resultsPanel, "UnlockedWindowCenter", false);
		tResults.unlockedWindowCenterLabel = Label(tResults.unlockedWindowCenter, "UnlockedLabel");
		tResults.unlockedWindowLeft = Obj(aScript.resultsPanel, "UnlockedWindowLeft", false);
		tResults.unlockedWindowRight = Obj(aScript.resultsPanel, "UnlockedWindowRight", false);
		Label(tResults.unlockedWindowLeft, "UnlockedLabel").gameObject.AddComponent<UILocalize>().key = "NewCarUnlockedText";
		Label(tResults.unlockedWindowRight, "UnlockedLabel").gameObject.AddComponent<UILocalize>().key = "NewTrackUnlockedText";
		// Eight driver and time label pairs are made, matching the eight start positions in
		// BuildTrack. DriverLabel and RaceTimeLabel need at least eight slots.
		for (int i = 0; i < 8; i++)
		{
			tResults.DriverLabel[i] = Label(aScript.resultsPanel, "DriverLabel" + (i + 1)).gameObject;
			tResults.RaceTimeLabel[i] = Label(aScript.resultsPanel, "RaceTimeLabel" + (i + 1)).gameObject;
		}
		tResults.submitButton = Button(aScript.resultsPanel, "SubmitButton", anInterface);
		Button(aScript.resultsPanel, "ContinueButton", anInterface);

		aScript.resultsFailedPanel = Panel(anInterface, "ResultsFailedPanel");
		ResultsFailedPanel tFailed = aScript.resultsFailedPanel.AddComponent<ResultsFailedPanel>();
		tFailed.targetTime = Label(aScript.resultsFailedPanel, "TargetTime");
		tFailed.time = Label(aScript.resultsFailedPanel, "Time");
	}

	/// <summary>
	/// The race HUD: the Player0 slot for one player, Player1 and Player2 in split screen.
	/// </summary>
	static void BuildHud(GameObject anInterface, InterfaceScript aScript)
	{
		aScript.interfacePanel = Panel(anInterface, "InterfacePanel");
		InterfacePanel tHud = aScript.interfacePanel.AddComponent<InterfacePanel>();
		aScript.interfacePanelScript = tHud;
		GameObject tPanel = aScript.interfacePanel;
		Sprite(tPanel, "Background", "HudBackground");

		// Three identical player slots are made: Player0, Player1 and Player2.
		for (int i = 0; i < 3; i++)
		{
			GameObject tPlayer = Obj(tPanel, "Player" + i);
			Label(Obj(tPlayer, "Lap"), "LapCounterLabel");
			GameObject tPosition = Obj(tPlayer, "Position");
			Sprite(tPosition, "TotalPositionsSprite");
			Sprite(tPosition, "PlayerPositionSprite");
			GameObject tItems = Obj(tPlayer, "Items");
			for (int j = 1; j <= 3; j++)
			{
				// Each slot holds three item entries, e.g. Item2 with Item2Item and Item2Amount.
				GameObject tItem = Obj(tItems, "Item" + j);
				Sprite(tItem, "Item" + j + "Item");
				Label(tItem, "Item" + j + "Amount");
			}
			// FinalLap starts active with Blink. The Finished holder and the RaceOver sprite start
			// inactive.
			Sprite(tPlayer, "FinalLap", "FinalLap").gameObject.AddComponent<Blink>();
			Sprite(Obj(tPlayer, "Finished", false), "CupSprite");
			Sprite(tPlayer, "RaceOver", "RaceOver", false);
			GameObject tBar = Obj(Obj(tPlayer, "Countdown"), "BackgroundBar");
			for (int j = 1; j <= 3; j++) { Sprite(tBar, "Light" + j, "CountDownLightOff"); }
			Label(Obj(tPlayer, "TimeBG"), "Time");
		}

		GameObject tCharacters = Obj(tPanel, "Characters");
		foreach (string tRacer in Racers)
		{
			// There is one character sprite per racer, named after the racer, each with a
			// PlayerSprite child.
			UISprite tCharacter = Sprite(tCharacters, tRacer, "Character" + tRacer);
			Sprite(tCharacter.gameObject, "PlayerSprite");
		}

		tHud.countDown = Obj(tPanel, "CountDown");
		Obj(tHud.countDown, "BackgroundBar");
		tHud.countDownLabel = Label(tHud.countDown, "CountDownLabel");
		tHud.controls = Obj(tPanel, "Controls");
		tHud.controlButtons = Obj(tPanel, "ControlButtons");
		Button(tHud.controlButtons, "PauseButton", anInterface);
		tHud.soundButtonSprite = Button(tHud.controlButtons, "SoundButton", anInterface).GetComponent<UISprite>();
		tHud.touchControls = Obj(tPanel, "TouchControls");
		tHud.primaryFireButton = FireButton(tHud.touchControls, "PrimaryFireButton", anInterface);
		tHud.secondaryFireButton = FireButton(tHud.touchControls, "SecondaryFireButton", anInterface);
		tHud.brandingButton = Button(tPanel, "BrandingButton", anInterface);
		tHud.nitroMeter = Obj(tPanel, "NitroMeter");
		tHud.nitroMeterFill = Sprite(tHud.nitroMeter, "NitroMeterFill", "NitroFill");
		tHud.hitOverlay = Sprite(tPanel, "HitOverlay", "HitOverlay").gameObject;
		tHud.hitOverlayTween = tHud.hitOverlay.AddComponent<TweenAlpha>();
		// The overlay tweens start disabled, so no fade runs until the HUD enables one.
		tHud.hitOverlayTween.enabled = false;
		tHud.endFill = Sprite(tPanel, "EndFill", "EndFill").gameObject;
		tHud.endFillTween = tHud.endFill.AddComponent<TweenAlpha>();
		tHud.endFillTween.enabled = false;
		tHud.speedoMeter = Obj(tPanel, "SpeedoMeter");
		tHud.speedometerNeedleBase = Obj(tHud.speedoMeter, "SpeedometerNeedleBase");
		tHud.timeBG = Obj(tPanel, "TimeBackgroundBar");
		tHud.time = Label(tHud.timeBG, "TimeLabel");
		tHud.targetTime = Label(tHud.timeBG, "TargetTimeLabel");
		tHud.wrongWay = Sprite(tPanel, "WrongWay", "WrongWay").gameObject;
		tHud.wrongWay.AddComponent<TweenAlpha>().enabled = false;
		tHud.pickUps = Obj(tPanel, "PickUps");
		tHud.pickUpPrefab = Resources.Load("Shared/2D/PickUpPopup_Prefab") as GameObject;
		tHud.checkpointTimeMessage = Obj(tPanel, "CheckpointTimeMessage");
		// AutoHide receives a time of 3.
		tHud.checkpointTimeMessage.AddComponent<AutoHide>().time = 3f;
		Label(tHud.checkpointTimeMessage, "CheckPointTime");
		tHud.checkpointTimeBg = Obj(tPanel, "CheckpointTimeBackgroundBar");
	}

	/// <summary>
	/// Held like a key: OnButton on press, OnReleaseButton on release.
	/// </summary>
	static GameObject FireButton(GameObject aParent, string aName, GameObject aTarget)
	{
		GameObject tButton = Button(aParent, aName, aTarget);
		// The first message is moved to the press trigger. A second UIButtonMessage on the same
		// object then sends OnReleaseButton on release, which Program's press and release commands
		// reach separately.
		tButton.GetComponent<UIButtonMessage>().trigger = UIButtonMessage.Trigger.OnPress;
		UIButtonMessage tRelease = tButton.AddComponent<UIButtonMessage>();
		tRelease.target = aTarget;
		tRelease.functionName = "OnReleaseButton";
		tRelease.trigger = UIButtonMessage.Trigger.OnRelease;
		return tButton;
	}

	static Vector3 RingPoint(float anAngle, float aRadius, float aHeight)
	{
		// Angle 0 gives the top of the ring (0, h, r), and π/2 gives (r, h, 0). Rising angles
		// therefore run from +z to +x, which is clockwise seen from above.
		return new Vector3(aRadius * Mathf.Sin(anAngle), aHeight, aRadius * Mathf.Cos(anAngle));
	}

	/// <summary>
	/// The direction of driving at that angle of the ring.
	/// </summary>
	static Quaternion RingFacing(float anAngle)
	{
		// The facing is the derivative of RingPoint's (sin, cos) direction. At angle 0 it is (1,
		// 0, 0), so a kart at the start line faces +x.
		return Quaternion.LookRotation(new Vector3(Mathf.Cos(anAngle), 0f, -Mathf.Sin(anAngle)), Vector3.up);
	}

	static GameObject Box(GameObject aParent, string aName, Vector3 aPosition, Quaternion aRotation, Vector3 aScale, int aLayer)
	{
		GameObject tBox = Obj(aParent, aName);
		// The position and rotation are world values, and aLayer replaces the layer that Obj
		// copied from the parent.
		tBox.transform.position = aPosition;
		tBox.transform.rotation = aRotation;
		tBox.transform.localScale = aScale;
		tBox.layer = aLayer;
		tBox.AddComponent<MeshFilter>();
		tBox.AddComponent<MeshRenderer>();
		tBox.AddComponent<MeshCollider>();
		return tBox;
	}

	/// <summary>
	/// A placeholder track for any track name: its five prefabs, a ring road on layer 12 between
	/// walls, the start grid, pickups, stars, a turbo pad, a puddle, a hazard, a vent, a prop and
	/// the intro and TV camera dummies.
	/// </summary>
	static void BuildTrack(string aTrack)
	{
		const float tTwoPi = 2f * Mathf.PI;

		GameObject tPath = new GameObject(aTrack + "Path_Prefab");
		MegaShape tShape = tPath.AddComponent<MegaShape>();
		List<Vector3> tKnots = new List<Vector3>();
		// 64 knots sit evenly on the centre line, 2π/64 ≈ 0.098 rad apart, which is about 7.85
		// units along a radius of 80.
		for (int i = 0; i < 64; i++) { tKnots.Add(RingPoint(tTwoPi * i / 64f, TrackRadius, 0f)); }
		tShape.knots = tKnots.ToArray();

		GameObject tTrack = new GameObject(aTrack + "_Prefab");
		SetupLevelPrefab tSetup = tTrack.AddComponent<SetupLevelPrefab>();
		tSetup.sunColor = new Color32(255, 244, 214, 255);
		tSetup.ambientColor = new Color32(90, 90, 100, 255);
		tSetup.fogColor = new Color32(200, 210, 230, 255);

		// The road is one flat 400 by 400 slab on layer 12 with its top at y = 0. It covers the
		// whole ring, and the walls mark out the road.
		GameObject tRoad = Box(tTrack, "Road", new Vector3(0f, -0.5f, 0f), Quaternion.identity, new Vector3(400f, 1f, 400f), 12);
		Material tTarmac = Resources.Load("Shared/Tracks/Tarmac_Material", typeof(Material)) as Material;
		tTarmac.mainTexture = Resources.Load("Shared/Tracks/Tarmac", typeof(Texture)) as Texture;
		tRoad.GetComponent<MeshRenderer>().sharedMaterial = tTarmac;

		// There are 48 segments per side, each centred at a half step. A segment's length is the
		// chord 2r·sin(π/48) plus 1 for overlap: about 10.16 at radius 70 and 12.77 at radius 90.
		// Each is 8 high, centred at y = 3, and hidden.
		for (int i = 0; i < 48; i++)
		{
			float tAngle = tTwoPi * (i + 0.5f) / 48f;
			foreach (float tRadius in new float[] { TrackRadius - TrackHalfWidth, TrackRadius + TrackHalfWidth })
			{
				float tLength = 2f * tRadius * Mathf.Sin(Mathf.PI / 48f) + 1f;
				Box(tTrack, "InvisibleWall" + i, RingPoint(tAngle, tRadius, 3f), RingFacing(tAngle), new Vector3(1f, 8f, tLength), 0).GetComponent<MeshRenderer>().enabled = false;
			}
		}

		// tPerUnit turns a distance along the centre line into an angle, e.g. 60 units → 0.75 rad.
		// The ring is about 502.7 units around.
		float tPerUnit = 1f / TrackRadius;
		Box(tTrack, "TurboPad", RingPoint(60f * tPerUnit, TrackRadius, -0.2f), RingFacing(60f * tPerUnit), new Vector3(6f, 0.42f, 4f), 12);
		// The puddle is 160 units along at radius 85, and the oil at 260 units, radius 75, both on
		// layer 14. The turbo pad lies on the centre line on the road's layer 12.
		Box(tTrack, "PuddleWater000", RingPoint(160f * tPerUnit, TrackRadius + 5f, -0.2f), RingFacing(160f * tPerUnit), new Vector3(5f, 0.42f, 4f), 14);
		Box(tTrack, "HazardOil000", RingPoint(260f * tPerUnit, TrackRadius - 5f, -0.2f), RingFacing(260f * tPerUnit), new Vector3(5f, 0.42f, 4f), 14);
		GameObject tProp = Obj(tTrack, "DynamicBarrel");
		// The barrel is 330 units along at radius 88, inside the outer wall at 90. It has no
		// collider.
		tProp.transform.position = RingPoint(330f * tPerUnit, TrackRadius + 8f, 0.5f);
		tProp.AddComponent<MeshFilter>();
		tProp.AddComponent<MeshRenderer>();
		Obj(tTrack, "Crowd").AddComponent<MeshRenderer>();
		// Crowd is a direct child of tTrack, so Find reaches it by its plain name.
		tTrack.transform.Find("Crowd").gameObject.AddComponent<CrowdScrollScript>();

		GameObject tMisc = new GameObject(aTrack + "Misc_Prefab");
		Obj(tMisc, "Vent_001").transform.position = RingPoint(400f * tPerUnit, TrackRadius + 6f, 0f);
		for (int i = 0; i < 8; i++)
		{
			// Two by two behind the line, the first places nearest to it.
			float tAngle = -(6f + 6f * (i / 2)) * tPerUnit;
			GameObject tStart = Obj(tMisc, "StartPos00" + (i + 1));
			tStart.transform.position = RingPoint(tAngle, TrackRadius + (i % 2 == 0 ? -3f : 3f), 1f);
			tStart.transform.rotation = RingFacing(tAngle);
		}
		for (int i = 0; i < 4; i++)
		{
			// Two rows of four pickups cross the road at 120 and 320 units, at radii 74, 78, 82
			// and 86.
			Obj(tMisc, "PickupItem0" + (i + 1)).transform.position = RingPoint(120f * tPerUnit, TrackRadius - 6f + 4f * i, 1f);
			Obj(tMisc, "PickupItem1" + (i + 1)).transform.position = RingPoint(320f * tPerUnit, TrackRadius - 6f + 4f * i, 1f);
		}
		for (int i = 0; i < 3; i++)
		{
			// The stars lie on the centre line at 200, 300 and 400 units.
			Obj(tMisc, "PickupStar0" + (i + 1)).transform.position = RingPoint((200f + 100f * i) * tPerUnit, TrackRadius, 1f);
		}
		Obj(tMisc, "SunLight").AddComponent<Light>();

		GameObject tDummies = new GameObject(aTrack + "Dummies_Prefab");
		AnimationClip tClip = new AnimationClip();
		tClip.length = 2f;
		// The empty clip is given a length of 2 and added under the name of the track plus
		// "Dummies".
		tDummies.AddComponent<Animation>().AddClip(tClip, aTrack + "Dummies");
		for (int i = 0; i < 2; i++)
		{
			GameObject tCamera = Obj(tDummies, "CameraAnimation0" + (i + 1));
			// The two intro cameras sit at angles 0 and π, 30 units outside the centre line and 25
			// up, both looking at the ring's centre.
			tCamera.transform.position = RingPoint(tTwoPi * i / 2f, TrackRadius + 30f, 25f);
			tCamera.transform.LookAt(Vector3.zero);
		}
		for (int i = 0; i < 4; i++)
		{
			float tAngle = tTwoPi * i / 4f;
			// Each TV camera sits 4 units outside the outer wall (radius 94). Its dummy sits on
			// the centre line at the same angle.
			Obj(tDummies, "CameraTV0" + (i + 1)).transform.position = RingPoint(tAngle, TrackRadius + TrackHalfWidth + 4f, 6f);
			Obj(tDummies, "CameraTVDummy0" + (i + 1)).transform.position = RingPoint(tAngle, TrackRadius, 0f);
		}

		GameObject tSkybox = new GameObject(aTrack + "Skybox_Prefab");
		Obj(tSkybox, "Sky").AddComponent<MeshRenderer>();
		tSkybox.AddComponent<RotatorScript>().RotationVector = new Vector3(0f, 0.01f, 0f);
	}
}
