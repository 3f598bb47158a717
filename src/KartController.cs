/*
 * Runs one kart's race logic each frame. Update adds lap time, recomputes track progression and
 * race position along the track spline, and sets the engine audio. It then counts down the timer
 * of the active hit or boost state and finally calls the overridable UpdateSpecific hook. The
 * public hit and equip methods are the entry points for collisions and item use: each sets
 * controllerState, a timer and pSpeedHandicap, and Update puts the kart back in RACING once that
 * timer drops below zero. Initialize and BuildPuddleSplash must run before Update, because Update
 * reads pKartScript, the audio sources and pPuddleSplash.
 */
using UnityEngine; 
using System.Collections.Generic;

public class KartController : MonoBehaviour {


	#region Vars

	#region References
	// References
	internal KartScript pKartScript;

	#endregion

	#region Input

	// Input
	internal float inputHorAxis;       // Legacy input variables
	internal float inputVerAxis;	   // Legacy input variables
	internal float inputDrift;		   // Legacy input variables

	internal float inputNitro;
	internal float inputLookBack;

	public  bool isAIController = false; // Flag for if controlled by AI or player
	/// <summary>
	/// Index into GameData.playerData; Initialize also uses it as the suffix for the input axis
	/// names.
	/// </summary>
	public  int playerID;

	#endregion

	#region Input Strings

		/// <summary>
		/// Unity Input Manager axis names. Initialize adds a per-player suffix when the player
		/// number is above zero.
		/// </summary>
		internal string playerInputHorizontalAxis = "Horizontal";
		internal string playerInputVerticalAxis = "Vertical";
		internal string playerInputDriftAxis = "Drift";
		internal string playerInputUseAxis = "Use";
		internal string playerInputLookBackAxis = "LookBack";
		internal string playerInputResetAxis = "Reset";

		#endregion
	
	#region Data Values

	/// <summary>
	/// Also used to build voice clip paths, as in
	/// "Characters/&lt;character&gt;/&lt;character&gt;Hit".
	/// </summary>
	public string controllerCharacter = "Default"; // For loading in character specific audio
	public string controllerName = "NotSet";

	internal bool playerInputUsePressed;

	#endregion

	#region Race Data

	// Race data
	public float trackProgression;
	/// <summary>
	/// The first start-line crossing after ResetRaceData counts as lap 1, because pBeenHalfWay
	/// starts true. With raceLaps 3, laps becomes 4 at the end of the third full lap, and only then
	/// does laps &gt; raceLaps mark the kart finished.
	/// </summary>
	public int laps;
	public bool isFinished;
	
	/// <summary>
	/// Grows only outside countdown and intro and before finishing. It is added to raceTime and
	/// zeroed at each counted line crossing.
	/// </summary>
	public float lapTime;
	public float raceTime;
	/// <summary>
	/// Stays -1 until UpdateTrackProgression first runs. hitPickupItem uses its string form as the
	/// key into the pickup tables.
	/// </summary>
	public int racePosition = -1;

	#endregion

	#region Race Position

	internal enum RubberbandState {
		NORMAL,
		SPEEDUP,
		SLOWDOWN,
		SPEEDUPFAST,
		SUPERSLOWDOWN
	}

	internal RubberbandState pRubberbandState;
	internal float pRubberbandHandicap;

	#endregion

	#region Controller State

	// Controller state
	internal float pTargetProgression;
	/// <summary>
	/// Filled by reference by FindNearestPointWorld, together with trackProgression, in
	/// UpdateTrackProgression and GetResetPosition.
	/// </summary>
	internal int pSplineKnot;
	/// <summary>
	/// World target point set by FindNewWaypoint: a waypoint on the spline, shifted sideways across
	/// the road.
	/// </summary>
	internal Vector3 pTargetPosition;
	internal Vector3 pSplineTangent = Vector3.zero;

	internal bool pDrivingOffTrack;
	/// <summary>
	/// Lap gate. It is cleared on each counted lap and set again only while progression is in [0.5,
	/// 0.508), so one pass over the start line counts once.
	/// </summary>
	internal bool pBeenHalfWay = true;
	internal float pUpsideDownTime;
	internal float pGetStuckTime;
	/// <summary>
	/// Only one state is active at a time. The switch in Update counts down the matching timer;
	/// tank and hammer use their own flags, not these states.
	/// </summary>
	internal ControllerState controllerState;
	
	/// <summary>
	/// Set by hazard, rocket, hammer and tornado hits. While true, later hits and most item uses
	/// are ignored, until the state's timer ends.
	/// </summary>
	internal bool pGotHit;
	internal bool pTankEquiped;
	internal bool pHammerEquiped;
	
	/// <summary>
	/// While tank or hammer is equipped, these values are put back into pSpeedHandicap when a
	/// puddle or turbo state ends.
	/// </summary>
	internal float pTankSpeedHandicap = 7f;
	internal float pHammerSpeedHandicap = 2f;

	/// <summary>
	/// Speed offset read by other code: 30 at the start of a turbo, -30 in a puddle, 0 after a hit.
	/// </summary>
	internal float pSpeedHandicap;
	
	internal float pPathRightOffset = 1f;
	internal float pPathLeftOffset = 1f;
	
	/// <summary>
	/// Fraction across the usable road width that FindNewWaypoint aims for; 0.5 is the middle.
	/// </summary>
	internal float pPathOffsetPercentage = 0.5f;
	
	/// <summary>
	/// Drawn 0..4 once per instance in Initialize, since Unity disallows Random in field
	/// initializers.
	/// </summary>
	internal int pWaypointsToPass;

	/// <summary>
	/// Countdown timers in seconds, one for each state or equipped item. Update subtracts deltaTime
	/// while the matching state or flag is active.
	/// </summary>
	internal float pStatePuddleTime;
	internal float pStateTurboPadTime;
	internal float pStateHitRocketTime;
	internal float pStateHitHammerTime;
	internal float pStateHitTornadoTime;
	internal float pStateHazardTime;
	internal float pStateEquipTankTime;
	internal float pStateEquipHammerTime;
	/// <summary>
	/// Set to 3 by a hazard hit. It drains only in RACING after countdown and intro, so it is still
	/// full while the spin lasts.
	/// </summary>
	internal float pHazardImmuneTime;

	internal float pItemUseDelay;
	
	internal float pItemPickupCheatTime;
	internal bool pGotFirstPickupCrate;
	
	internal float pDriftTime = 4f; // Locks controller to having to drift for a bit

	#endregion
	
	#region Items

	// Items
	public List<string> items = new List<string>();
	/// <summary>
	/// Matches items by index: both lists get new entries at index 0 together. A Balloon entry gets
	/// a count of 5, any other item 1.
	/// </summary>
	public List<int> itemsCount = new List<int>();

	#endregion

	#region Visual Effects
	/// <summary>
	/// Particle child made by BuildPuddleSplash and shared by puddle and hazard hits. Its material
	/// is swapped to suit the surface.
	/// </summary>
	internal GameObject pPuddleSplash;
	#endregion

	#region Normal Karts Sound

	/// <summary>
	/// Created only inside the branch in Initialize. Every other use checks isAIController first.
	/// </summary>
	internal AudioSource tEngineLoop;
	internal AudioSource tEngineIdle;
	internal AudioSource tKartSlide;
	internal float pAISpeed = 1f;

	#endregion

	/// <summary>
	/// Cooldown for AI voice lines. It drains only in RACING.
	/// </summary>
	internal float pSpeechDelay = 1f;
	
	#endregion

	#region Enums
	
	internal enum ControllerState {
		RACING,
		HITTURBOPAD,
		HITPUDDLE, 
		HITHAZARD,
		HITTORNADO,
		HITROCKET,
		HITHAMMER,
		EQUIPTANK,
		EQUIPHAMMER
	}

	#endregion

	#region Initialization

	/* Setup the kart controller - Called once at start */
	public void Initialize(string aControllerName) {
		// Player 0 keeps the axis names without a suffix.
		Initialize(aControllerName, 0);
	}

	public void Initialize(string aControllerName, int aPlayer) {

		Debug.Log (aControllerName);

		pWaypointsToPass = Random.Range (0, 5);
		// Reads the display name from the shared Karts data, using aControllerName as the key.
		controllerName = Data.Shared["Karts"].d[aControllerName].d["Name"].s;
		
		// Get Required  Component
		pKartScript = transform.gameObject.GetComponent<KartScript>();

		// The three audio sources are created only here, for karts that match a player kart name.
		if (Data.kartPlayerOne == aControllerName || Data.kartPlayerTwo == aControllerName && GameData.splitScreen) {
			
			// Add Custom AudioSource Components
			tEngineLoop = gameObject.AddComponent<AudioSource>();
			tEngineIdle = gameObject.AddComponent<AudioSource>();
			tKartSlide = gameObject.AddComponent<AudioSource>();

			tEngineLoop.clip = (AudioClip)Resources.Load("Audio/SFX/Effects/KartEngineLoop_SFX");
			tEngineIdle.clip = (AudioClip)Resources.Load("Audio/SFX/Effects/KartEngineIdle_SFX");
			tKartSlide.clip = (AudioClip)Resources.Load("Audio/SFX/Effects/KartSlide_SFX");
			
			// Reading by index assumes these three sources are the object's first AudioSources, in
			// the order they were added.
			tEngineLoop = GetComponents<AudioSource>()[0];
			// The sources start silent and looping. UpdateEngineSound changes their volume every
			// frame instead of starting and stopping them.
			tEngineLoop.volume = 0f;
			tEngineLoop.loop = true;
			tEngineLoop.priority = 2;
			tEngineLoop.Play();
			tEngineIdle = GetComponents<AudioSource>()[1];
			tEngineIdle.volume = 0f;
			tEngineIdle.loop = true;
			tEngineIdle.priority = 1;
			tEngineIdle.Play();
			tKartSlide = GetComponents<AudioSource>()[2];
			tKartSlide.volume = 0f;
			tKartSlide.loop = true;
			tKartSlide.priority = 3;
			tKartSlide.Play();
		}
	
		// Build Input Axis Strings
		if (aPlayer > 0) {
			
			// For example, aPlayer 2 gives "HorizontalPlayer2", "VerticalPlayer2" and
			// "DriftPlayer2".
			playerInputHorizontalAxis = "HorizontalPlayer" + aPlayer;
			playerInputVerticalAxis = "VerticalPlayer" + aPlayer;
			playerInputDriftAxis += "Player" + aPlayer;
			playerInputUseAxis += "Player" + aPlayer;
			playerInputLookBackAxis += "Player" + aPlayer;
			playerInputResetAxis += "Player" + aPlayer;
		}

		playerID = aPlayer;
	}

	#endregion

	#region Update

	/// <summary>
	/// Order each frame: timing and progression first, then the equip timers and fall check, then
	/// the state switch, then UpdateSpecific. HITHAZARD and HITTORNADO return early and skip
	/// UpdateSpecific that frame.
	/// </summary>
	void Update() {

		// Update Lap Times
		UpdateLapTimes();

		// Update Progression
		UpdateTrackProgression ();

		// Update Engine Sound
		UpdateEngineSound();
	
		// The tank lasts 7 seconds from equipItemTank. If another state is active when it ends,
		// that state sets pSpeedHandicap itself when it ends.
		if(pTankEquiped){
			pStateEquipTankTime -= Time.deltaTime;
			if(pStateEquipTankTime < 0f) {
				if(controllerState == ControllerState.RACING)
					pSpeedHandicap = 0f;
			
				// Puts back the normal engine clips that equipItemTank swapped for tank clips.
				if (isAIController == false) { 
				tEngineLoop.clip = (AudioClip)Resources.Load("Audio/SFX/Effects/KartEngineLoop_SFX");
				tEngineIdle.clip = (AudioClip)Resources.Load("Audio/SFX/Effects/KartEngineIdle_SFX");
						tEngineLoop.Play();
						tEngineIdle.Play();
				}
				pTankEquiped = false;
			}
		}		
		
		if(pHammerEquiped){
			pStateEquipHammerTime -= Time.deltaTime;
			if(pStateEquipHammerTime < 0f) {
				if(controllerState == ControllerState.RACING)
					pSpeedHandicap = 0f;
				
				pHammerEquiped = false;
			}
		}

		// Falls below the spline point at the current progression by more than 30 units: respawn.
		if(transform.position.y < (TrackData.trackPath.InterpCurve3D(0, trackProgression,true) + TrackData.trackPath.transform.position).y-30f){
			ResetKart();
		}

		// Copies the boost state into the shared player data every frame.
		if(controllerState == ControllerState.HITTURBOPAD){
			GameData.playerData[playerID].playerControllerNitroEnabled = true;
			} else {
			GameData.playerData[playerID].playerControllerNitroEnabled = false;
		}
	
		// Emission follows the state every frame, so the splash shows only during puddle and
		// hazard states.
		if(controllerState == ControllerState.HITPUDDLE || controllerState == ControllerState.HITHAZARD){
			pPuddleSplash.particleSystem.enableEmission = true;
		} else {
			pPuddleSplash.particleSystem.enableEmission = false;
		}
		
		// Base on state
		switch(controllerState){	
		case ControllerState.RACING: 
				// The stuck checks, speech cooldown and hazard immunity are paused during
				// countdown and intro.
				if(Scripts.levelScript.levelState != LevelScript.gameState.COUNTDOWN && Scripts.levelScript.levelState != LevelScript.gameState.INTRO){
				UpsideDownCheck();
				GetStuckCheck();

				pSpeechDelay -= Time.deltaTime;
				pHazardImmuneTime -= Time.deltaTime;
				
				}

			break;	
			
		case ControllerState.HITPUDDLE:
			pStatePuddleTime -= Time.deltaTime;
			
			// Reset to racing state
			if(pStatePuddleTime < 0f) {
				// Restores the handicap of whatever is equipped. If both are, the hammer value
				// wins because it is assigned last.
				pSpeedHandicap = 0f;
				pPuddleSplash.particleSystem.enableEmission = false;
				
				if(pTankEquiped)
					pSpeedHandicap = pTankSpeedHandicap;
					
				if(pHammerEquiped)
					pSpeedHandicap = pHammerSpeedHandicap;
				
				// Clears the turbo timer so the over-1.5 check in hitTurboPad cannot block the
				// next pad.
				pStateTurboPadTime = 0f;
				
				pGotHit = false;
				controllerState = ControllerState.RACING;
			}
			break;

		case ControllerState.HITTURBOPAD:
			// A turbo lasts 2 seconds. The boost stays at the full 30 for the first second.
			pStateTurboPadTime -= Time.deltaTime;
				
			// Scales the boost of 30 down over the final second: with 0.5s left it is half, reaching
			// 0 by the time the timer ends.
			pSpeedHandicap = 30f * Mathf.Clamp(pStateTurboPadTime, 0f, 1f);
			
			// Reset to racing state
			if(pStateTurboPadTime < 0f) {
				
				// On exit the equipped item's handicap returns, or 0 if nothing is equipped.
				controllerState = ControllerState.RACING;
				pSpeedHandicap = 0;
				
				if(pTankEquiped)
					pSpeedHandicap = pTankSpeedHandicap;
					
				if(pHammerEquiped)
					pSpeedHandicap = pHammerSpeedHandicap;
			}
			break;
			
		case ControllerState.HITHAZARD:
				pStateHazardTime -= Time.deltaTime;
				
				// Reset to racing state
				if(pStateHazardTime < 0f) {
					pGotHit = false;
					
					pStateTurboPadTime = 0f;
					pPuddleSplash.particleSystem.enableEmission = false;
					controllerState = ControllerState.RACING;
				}
				// Returns instead of breaking, so UpdateSpecific does not run while the kart
				// spins.
				return;
				
		case ControllerState.HITTORNADO:
				pStateHitTornadoTime -= Time.deltaTime;
			
				// Reset to racing state
				if(pStateHitTornadoTime < 0f) {
					pGotHit = false;
					
					pStateTurboPadTime = 0f;
					controllerState = ControllerState.RACING;
				}
			
				return;
	
		case ControllerState.HITROCKET:
			pStateHitRocketTime -= Time.deltaTime;
			
			// Reset to racing state
			if(pStateHitRocketTime < 0f) {
				pGotHit = false;
				
				pStateTurboPadTime = 0f;
				controllerState = ControllerState.RACING;
			}
			
			break;	
			
		case ControllerState.HITHAMMER:
			pStateHitHammerTime -= Time.deltaTime;
			
			// Reset to racing state
			if(pStateHitHammerTime < 0f) {
				pGotHit = false;
				
				pStateTurboPadTime = 0f;
				controllerState = ControllerState.RACING;
			}
			break;	
		}
		
		UpdateSpecific();
			
	}

	/// <summary>
	/// Hook for subclasses. It runs last in Update, except on frames when the hazard or tornado
	/// state returns early.
	/// </summary>
	protected virtual void UpdateSpecific(){
	}

	/* Resets the race data for this kart */
	public void ResetRaceData() {
		
		// Set to true so the next start-line crossing counts as lap 1.
		pBeenHalfWay = true;
		isFinished = false;
		laps = 0;
		lapTime = 0;
		raceTime = 0;
		
	}

	#endregion

	#region State Callbacks

	/// <summary>
	/// Ignored while the tank is on, already in a puddle, or boosting.
	/// </summary>
	public void hitPuddle(string aPuddleName){
	
		if(pTankEquiped || controllerState == ControllerState.HITPUDDLE || controllerState == ControllerState.HITTURBOPAD){
			return;
		}
		
		controllerState = ControllerState.HITPUDDLE;

		// Prefab-named puddles fall back to "Default000". The last three characters are cut off to
		// get the data key, so "Default000" looks up "Default".
		if (aPuddleName.Contains("_Prefab")) {
			aPuddleName = "Default000";
		}

		DataValue puddleData = Data.Shared["PuddleData"];
		string materialName = "PartWaterDefault_Material";

		if (puddleData.d.ContainsKey(aPuddleName.Substring(0, aPuddleName.Length-3))) {
			materialName = puddleData.d[aPuddleName.Substring(0, aPuddleName.Length-3)].d["Material"].s;
		}

		// Unity names an instanced material with " (Instance)". The check skips reloading when the
		// same material is already on the splash.
		if (pPuddleSplash.particleSystem.renderer.material.name != materialName + "_Material (Instance)") {
			pPuddleSplash.particleSystem.renderer.material = Loader.LoadMaterial("Shared", "Puddles/" + materialName);
		}
			
		
		pPuddleSplash.particleSystem.enableEmission = true;

		PlayItemSFX("Effects/PuddleSplash");
		
		// Slowdown of -30 for half a second; Update then restores the equipped handicap.
		pStatePuddleTime = 0.5f;
		pSpeedHandicap = -30f;
	}
	
	public void hitTurboPad(){

		// Ignored while more than 1.5 of the 2 seconds remain, so a pad touched over several
		// frames boosts only once. The medal counts only when under 0.5 seconds remain, which is a
		// fresh boost.
		if(pStateTurboPadTime > 1.5f){
			return;
		}
		pGotHit = false;
		SpawnExhaustNitroEffect();
		pKartScript.PlayYeahAnimation();
		controllerState = ControllerState.HITTURBOPAD;
		if(isAIController == false && pStateTurboPadTime < 0.5f && isFinished == false){
			Debug.LogWarning("Update Medal HIT100TURBOPADS");
			Scripts.medalsManager.UpdateMedal(6, 1);
		}

		
		pStateTurboPadTime = 2f;

		pSpeedHandicap = 30f;
		inputVerAxis = 30f;
		if (isAIController == false) PlayItemSFX("Effects/Nitro");
		PlayCharacterSFX("Characters/" + controllerCharacter + "/" + controllerCharacter + "Cheer");
	}
	
	public void hitHazard(string aHazardName){

		
		// Ignored while the tank is on, while already hit, or during immunity. For example, a hit
		// at 0s spins until about 1s; immunity then drains from 1s, so new hazards are ignored
		// until about 4s.
		if(pTankEquiped || pGotHit || pHazardImmuneTime > 0f){
			return;
		}
		
		pKartScript.hitHazard();


		if (isAIController == false) PlayItemSFX("Effects/KartSpin");

		if (aHazardName.Contains("_Prefab")) {
			aHazardName = "Default000";
		}
		
		DataValue hazardData = Data.Shared["HazardData"];
		string materialName = "PartOil_Material";
		
		if (hazardData.d.ContainsKey(aHazardName.Substring(0, aHazardName.Length-3))) {
			materialName = hazardData.d[aHazardName.Substring(0, aHazardName.Length-3)].d["Material"].s;
		}
		
		if (pPuddleSplash.particleSystem.renderer.material.name != materialName + "_Material (Instance)") {
			pPuddleSplash.particleSystem.renderer.material = Loader.LoadMaterial("Shared", "Hazards/" + materialName);
		}
		
		pPuddleSplash.particleSystem.enableEmission = true;
		
		pKartScript.PlayHitAnimation();
		controllerState = ControllerState.HITHAZARD;
		pGotHit = true;
		pStateHazardTime = 1f;

		inputVerAxis = 0f;
		inputHorAxis = 0f;
		
		pSpeedHandicap = 0f;
		pHazardImmuneTime = 3f;
		PlayCharacterSFX("Characters/" + controllerCharacter + "/" + controllerCharacter + "Hit");
	}

	/// <summary>
	/// Same checks as the other hits: the kart stops for one second in HITROCKET and cannot be hit
	/// again until then.
	/// </summary>
	public void hitItemRocket(){

		if(pTankEquiped || pGotHit){
			return;
		}
		
		pKartScript.hitItemRocket();
		pKartScript.PlayHitAnimation();
		controllerState = ControllerState.HITROCKET;
		pGotHit = true;
		pStateHitRocketTime = 1f;
		
		inputVerAxis = 0f;
		pSpeedHandicap = 0f;
		PlayCharacterSFX("Characters/" + controllerCharacter + "/" + controllerCharacter + "Hit");
	}	
	
	public void hitItemHammer(){

		if(pTankEquiped || pGotHit){
			return;
		}
		
		pKartScript.hitItemHammer();
		pKartScript.PlayHitAnimation();
		controllerState = ControllerState.HITHAMMER;
		pGotHit = true;
		pStateHitHammerTime = 1f;
		
		inputVerAxis = 0f;
		pSpeedHandicap = 0f;
		PlayItemSFX("Effects/HammerHit");
		PlayCharacterSFX("Characters/" + controllerCharacter + "/" + controllerCharacter + "Hit");
	}
	
	/// <summary>
	/// Has no checks and does not change state. It cuts throttle, passes the hit to KartScript and
	/// clears pGotHit.
	/// </summary>
	public void hitItemBlock(){
		
		inputVerAxis = 0f;
		pKartScript.hitItemBlock();

		pGotHit = false;
	}
	
	/// <summary>
	/// Unlike the other hits, it leaves half throttle (0.5) for the one-second spin.
	/// </summary>
	public void hitItemTornado(){
		
		if(pTankEquiped || pGotHit){
			return;
		}

		controllerState = ControllerState.HITTORNADO;
		pGotHit = true;
		pStateHitTornadoTime = 1f;
		inputVerAxis = 0.5f;

		pSpeedHandicap = 0f;
		pKartScript.hitItemTornado();
		PlayCharacterSFX("Characters/" + controllerCharacter + "/" + controllerCharacter + "Hit");
	}
	
	/// <summary>
	/// Same boost as hitTurboPad, but without the timer check or the medal, so it always restarts
	/// the full 2 seconds.
	/// </summary>
	public void equipItemTurbo(){

		if(pGotHit){
			return;
		}

		SpawnExhaustNitroEffect();
		pKartScript.PlayYeahAnimation();

		pGotHit = false;
		controllerState = ControllerState.HITTURBOPAD;
		pStateTurboPadTime = 2f;
		pSpeedHandicap = 30f;
		inputVerAxis = 30f;
		
		PlayCharacterSFX("Characters/" + controllerCharacter + "/" + controllerCharacter + "Use");
		if (isAIController == false) PlayItemSFX("Effects/Nitro");

	}
	
	/// <summary>
	/// The rocket spawns 3 units along the kart's up vector, and that up vector is passed as its
	/// direction.
	/// </summary>
	public void equipItemRocket(){
		
		if(pGotHit){
			return;
		}

		pKartScript.PlayUseAnimation();
		
		ItemManager.spawnItemRocket(transform.position + pKartScript.kart.transform.up*3f, pKartScript.kart.transform.up, controllerName);
		PlayCharacterSFX("Characters/" + controllerCharacter + "/" + controllerCharacter + "Use");
		PlayItemSFX("Effects/RocketFire");

	}
	
	public void equipItemBalloon(){
		
		if(pGotHit){
			return;
		}

		pKartScript.PlayUseAnimation();

		ItemManager.spawnItemBalloon(transform.position + pKartScript.kart.transform.up*3f, transform.forward, controllerName);
		PlayCharacterSFX("Characters/" + controllerCharacter + "/" + controllerCharacter + "Use");
		PlayItemSFX("Effects/PaintDrop");
	}
	
	/// <summary>
	/// pStateEquipTankTime must be set before SpawnExhaustTankEffect, which uses it as the
	/// exhaust's lifetime.
	/// </summary>
	public void equipItemTank(){

		if(pGotHit){
			return;
		}

		pKartScript.equipItemTank();

		pStateEquipTankTime = 7;
		pKartScript.PlayYeahAnimation();

		SpawnExhaustTankEffect();

		pSpeedHandicap = pTankSpeedHandicap;
		pTankEquiped = true;

		pGotHit =false;
		PlayCharacterSFX("Characters/" + controllerCharacter + "/" + controllerCharacter + "Use");
		PlayItemSFX("Effects/TankTransform");
		
		// Disable Kart NormalAudio
		
		if (isAIController == false) { 
			tEngineLoop.clip = (AudioClip)Resources.Load("Audio/SFX/Effects/TankEngineLoop_SFX");
			tEngineIdle.clip = (AudioClip)Resources.Load("Audio/SFX/Effects/TankEngineIdle_SFX");
			tEngineLoop.Play();
			tEngineIdle.Play();
		}
	}	
	
	
	/// <summary>
	/// Cannot be used again while a hammer is equipped. The 7-second timer is passed to the spawner
	/// as well as counted down in Update.
	/// </summary>
	public void equipItemHammer(){
		
		if(pHammerEquiped || pGotHit){
			return;
		}

		pStateEquipHammerTime = 7;
		pKartScript.PlayUseAnimation();

		pSpeedHandicap = pHammerSpeedHandicap;
	
		ItemManager.spawnItemHammer(pKartScript.kart.transform.gameObject, pStateEquipHammerTime, controllerName);
		PlayCharacterSFX("Characters/" + controllerCharacter + "/" + controllerCharacter + "Use");
		pHammerEquiped = true;

		pGotHit = false;

	}	
	
	public void equipItemBlock(){

		if(pGotHit){
			return;
		}

		pKartScript.PlayUseAnimation();
		
		// The block is placed 3 units below the kart along its up vector.
		ItemManager.spawnItemBlock(transform.position - pKartScript.kart.transform.up*3f, controllerName);
		PlayCharacterSFX("Characters/" + controllerCharacter + "/" + controllerCharacter + "Use");
		PlayItemSFX("Effects/BlockThrow");
	}
	
	public void equipItemHoming(){
		
		if(pGotHit){
			return;
		}
		pKartScript.PlayUseAnimation();

		ItemManager.spawnItemHoming(transform.position + pKartScript.kart.transform.up * 3f, transform.forward, controllerName);
		PlayCharacterSFX("Characters/" + controllerCharacter + "/" + controllerCharacter + "Use");
	}
	
	public void equipItemTornado(){

		if(pGotHit){
			return;
		}

		pKartScript.PlayUseAnimation();

		ItemManager.spawnItemTornado(transform.position - pKartScript.kart.transform.up*3f, controllerName);
		PlayCharacterSFX("Characters/" + controllerCharacter + "/" + controllerCharacter + "Use");
	}

	#endregion
	
	#region Audio
	
	/// <summary>
	/// Does nothing on the finished screen. AI voices are held back while pSpeechDelay is above
	/// zero and play as 3D sound at the kart; player voices play as 2D sound.
	/// </summary>
	void PlayCharacterSFX(string anAudioSource) {
	
		// Disable audio on the game over screen
		if (Scripts.levelScript.levelState == LevelScript.gameState.FINISHED)
			return;

		// Delay
		if(pSpeechDelay > 0f && isAIController == true){
			return;
		}
		
		if (isAIController == true) {
			Scripts.audioManager.PlaySFX3D(anAudioSource, this.transform.gameObject);
		} else {
			Scripts.audioManager.PlaySFX(anAudioSource);
		}		
		pSpeechDelay = 1f+Random.Range(0f,1f);
		// This second assignment is the value kept, so an AI kart can speak again after 0.3
		// seconds of RACING.
		pSpeechDelay = 0.3f;
		
	}
	
	/// <summary>
	/// Always plays as 3D sound at the kart, for AI and players alike; it is silent only on the
	/// finished screen.
	/// </summary>
	void PlayItemSFX(string anAudioSource) {
		
		// Disable audio on the game over screen
		if (Scripts.levelScript.levelState == LevelScript.gameState.FINISHED)
			return;
		
		Scripts.audioManager.PlaySFX3D(anAudioSource, this.transform.gameObject);
		
	}

	/// <summary>
	/// Example: speed 4 with W held gives loop volume min(0.5, 0.4) + 0.5 = 0.9, pitch 1 + 4 ×
	/// 0.013 = 1.052, and idle volume 1 − 4/40 = 0.9.
	/// </summary>
	void UpdateEngineSound() {

		if(isAIController)
			return;

		if(Data.muteAllSound || Data.pause || Scripts.levelScript.levelState == LevelScript.gameState.FINISHED || Scripts.levelScript.levelState == LevelScript.gameState.INTRO){

			tEngineLoop.volume = 0;
			tEngineIdle.volume = 0;
			tKartSlide.volume = 0;
			
		} else {
			
			float accInfluence = 0;
			if(Input.GetKey(KeyCode.W) || Input.GetKey(KeyCode.UpArrow)){
				accInfluence = 0.5f;
			}
				
			tEngineLoop.volume = Mathf.Min(0.5f, pKartScript.currentSpeed/10f) + accInfluence;

			if (pKartScript.currentSpeed > 1f) {
				// The slide sound plays at full volume only above speed 1, with touchPrimaryFire
				// above 0 and the kart grounded.
				if ((GameData.touchPrimaryFire > 0f && pKartScript.isGrounded) || (GameData.touchPrimaryFire > 0f && pKartScript.isGrounded) ){
					tKartSlide.volume = 1f;
				}
				else {
					tKartSlide.volume = 0f;
				}
			}
			else {
				tKartSlide.volume = 0f;
			}
				
			tEngineLoop.pitch = Mathf.Max(1f, 1f + pKartScript.currentSpeed * 0.013f);
			tKartSlide.pitch = Mathf.Max(1f, 1f + pKartScript.currentSpeed * 0.013f);

			if(Scripts.levelScript.levelState == LevelScript.gameState.INTRO){
				tEngineIdle.volume = 0;
			} else {
				tEngineIdle.volume = 1-Mathf.Min(1f, pKartScript.currentSpeed/40f);
			}
		}
	}

	#endregion

	#region Items
	
	/// <summary>
	/// Player karts that have not finished earn a medal step and draw from the "PlayerPickupItem"
	/// table; all others draw from "PickupItem". Both tables are keyed by race position.
	/// </summary>
	public void hitPickupItem() {

		string statTarget = "";
		if(isAIController == false){
			if(isFinished == false){
				Scripts.medalsManager. UpdateMedal(4, 1);
				statTarget = "Player";
			}
		}
		
		PlayCharacterSFX("Characters/" + controllerCharacter + "/" + controllerCharacter + "Cheer");
		pGotFirstPickupCrate = true;
		
		// The bag holds three items. The cheer and pGotFirstPickupCrate are still set when it is
		// full.
		if (items.Count == 3) {
			// no item given, not enough bag space
			return;
		}
		
		int itemArrayLength = Data.Shared[statTarget + "PickupItem"].d[racePosition.ToString()].d["Items"].l.Count;
		string itemName = Data.Shared[statTarget + "PickupItem"].d[racePosition.ToString()].d["Items"].l[Random.Range(0,itemArrayLength)].s;
		
		// The newest item goes to the front of the list.
		items.Insert(0, itemName);
		int itemAmount = 1;
		
		if (itemName == "Balloon") {
			itemAmount = 5;
		}

		itemsCount.Insert(0, itemAmount);
	}

	#endregion
	
	#region Visual Effect
	
	/// <summary>
	/// The exhaust is a child of the kart mesh and is destroyed after 2 seconds, the length of a
	/// turbo.
	/// </summary>
	void SpawnExhaustNitroEffect() {

		// "Normal" exhaust effect
		GameObject exhaust = Loader.LoadGameObject("Shared", "Effects/ExhaustNitro_PS");
		exhaust.transform.parent = pKartScript.kart.transform;
		exhaust.transform.localPosition = Vector3.zero;
		exhaust.transform.localRotation = Quaternion.Euler(-90, 180, 0);
		
		Destroy(exhaust, 2);

		// The screen overlay is added only for an unfinished player in single-screen play. It is
		// attached to the active camera 25 units ahead.
		if(isAIController == false && isFinished == false && GameData.splitScreen == false){
			// Texture effect
			GameObject texturesEffect = Loader.LoadGameObject("Shared", "Effects/TurboFX_Prefab");
			texturesEffect.transform.parent = CameraManager.GetActiveCamera().transform;
			texturesEffect.transform.localPosition = new Vector3(0f, 0f, 25f);
			texturesEffect.transform.localScale = new Vector3(2.5f, 2.5f, 2.5f);
			texturesEffect.transform.localRotation = Quaternion.Euler(0f, 180f, 0f);
			
			TextureScrollScript scroller = texturesEffect.AddComponent<TextureScrollScript>();
			scroller.ScrollVector = new Vector2(0f, -2f);
			
			Destroy(texturesEffect,2);
		}
		
	}
	
	
	void SpawnExhaustTankEffect() {

		GameObject exhaust = Loader.LoadGameObject("Shared", "Effects/ExhaustTank_PS");
		exhaust.transform.parent = pKartScript.kart.transform;
		exhaust.transform.localPosition = Vector3.zero;
		exhaust.transform.localRotation = Quaternion.Euler(-90, 180, 0);
		
		Destroy(exhaust, pStateEquipTankTime);

	}
	
	/// <summary>
	/// Must be called before Update or any puddle or hazard hit, since they all use pPuddleSplash.
	/// </summary>
	public void BuildPuddleSplash() {
		pPuddleSplash = Loader.LoadGameObject("Shared","Effects/PuddleSplash_PS");
		pPuddleSplash.transform.parent = pKartScript.kart.transform;
		pPuddleSplash.transform.localPosition = Vector3.zero;
		pPuddleSplash.transform.localRotation = Quaternion.identity;
		pPuddleSplash.particleSystem.enableEmission = false;
		
	}
	
	#endregion

	#region Controller Positions

	/* Updates the lap times for the kart */
	void UpdateLapTimes() {
		
		// No lap time during the countdown
		if(Scripts.levelScript.levelState == LevelScript.gameState.COUNTDOWN || Scripts.levelScript.levelState == LevelScript.gameState.INTRO){ 
			return;
		}

		if(isFinished == true){
			return;
		}
		
		// Update current lap time
		lapTime += Time.deltaTime;
		
	}

	/* Run the checks to see if we've hit checkpoints and laps */
	void UpdateTrackProgression() {
		
		// Are we anywhere near to the track control points to update progression?
		if(TrackData.trackPath == null) {
			Debug.LogWarning("Warning! Early out at UpdateTrackProgression, no track path found!");
			return;
		}
		
		// Update race position
		racePosition = Scripts.levelScript.FindPositionOfKartController(this);
		
		// Updates trackProgression, pSplineKnot and pSplineTangent by reference from the kart's
		// position.
		TrackData.trackPath.FindNearestPointWorld(transform.position, 10, ref pSplineKnot, ref pSplineTangent, ref trackProgression);
		
		// Has the kart gone halfway around the track
		if(trackProgression >= 0.5f && pBeenHalfWay == false && trackProgression < 0.508f){
			// The gate opens only in the narrow [0.5, 0.508) band, and the lap band [0, 0.008)
			// needs it open, so going backwards over the line without reaching halfway does not
			// count.
			pBeenHalfWay = true;
		}
		
		// Has the kart done a lap now?
		if(trackProgression >= 0f && pBeenHalfWay == true && trackProgression < 0.008f){
			
			// Cleared right away so that later frames still inside [0, 0.008) do not count the lap
			// again.
			pBeenHalfWay = false;
			
			// Increase the lap counter
			laps++;

			// Since the start crossing counts as lap 1, laps equal to raceLaps means the last lap
			// has begun. The music is muted for the jingle and brought back after 3 seconds by
			// ResumeGameMusic.
			if(laps == GameData.raceLaps && isAIController == false) {
				
				Scripts.audioManager.SetMusicVolume("GameMusic", 0f);
				Scripts.audioManager.StopAllSFX();
				Scripts.audioManager.PlaySFX("Jingles/FinalLap");
				Invoke("ResumeGameMusic", 3f);
			}
			
			if(isAIController == false && isFinished == false){
				Scripts.audioManager.PlaySFX("Interface/Lap");
			}

			if(isFinished == false){
				raceTime+=lapTime;
			}

			// Reset lap time counter
			lapTime = 0;
		}
		
		// We are finished!
		if(laps > GameData.raceLaps && isFinished == false){
			// Set only once. A finished kart stops adding lap time and lap sounds.
			isFinished = true;
			
			if(GameData.playerData[playerID].playerControllerIsFinished == true){
				Scripts.audioManager.PlaySFX("Interface/RankFinish");
			}

			// Are we tryng to add to a key that exists in the list?
			while(GameData.finishList.ContainsKey(raceTime)) {
				raceTime+=0.01f;
			}
			GameData.finishList.Add(raceTime, this);
			Debug.Log (controllerName + " is Finished " + racePosition + "! Racetime:" + raceTime);
			
		}
		
	}
	#endregion

	#region Kart Reset

	/* Respawn the kart close to the last checkpoint passed */
	public void ResetKart() {
		
		// GetResetPosition also rewrites trackProgression, so the look-ahead on the next line uses
		// the progression of the new position.
		transform.position = GetResetPosition(transform.position);

		// Faces the kart toward the spline point 0.028 further along, that is, forward along the
		// track.
		transform.LookAt(GetResetPosition(TrackData.trackPath.InterpCurve3D(0, trackProgression+0.028f, true) + TrackData.trackPath.transform.position));
		
		// Clears all motion so the kart starts from rest, then picks a new waypoint from the
		// updated progression.
		transform.rigidbody.velocity = Vector3.zero;
		pKartScript.currentSpeed = 0;
		transform.rigidbody.angularVelocity = Vector3.zero;
		FindNewWaypoint();

		Debug.Log ("Reset Vehicle, pfiew!");
		
	}
	
	/* Find nearest waypoint */
	public void FindNewWaypoint() {
		
		if (TrackData.trackPath == null) {
			return;
		}
		
		//remaining track length / track step count index;

		int i = (int)(TrackData.trackLength * trackProgression) / TrackData.trackStep;
		// For example, track length 1000, step 10 and progression 0.555 give (int)555 / 10 = 55. A
		// progression of exactly 1.0 can give an index equal to the count, which wraps to 0.
		if (i == TrackData.trackWaypoints.Count)
			i = 0;
		
		pTargetProgression = TrackData.trackWaypoints[i].alpha;
		
		pTargetPosition = TrackData.trackPath.InterpCurve3D(0, TrackData.trackWaypoints[i].alpha, true) + TrackData.trackPath.transform.position;
		
		// Temporary object whose only use is to get a right vector along the track at the
		// waypoint. It is destroyed right after.
		GameObject go = new GameObject();
		go.transform.position = pTargetPosition;
		
		go.transform.LookAt(TrackData.trackPath.InterpCurve3D(0, TrackData.trackWaypoints[i].alpha+0.035f, true) + TrackData.trackPath.transform.position);
		
		//calculate cline offset
		float cLine = TrackData.trackWaypoints[i].leftWidth * TrackData.trackAIBorder + TrackData.trackWaypoints[i].rightWidth * TrackData.trackAIBorder;
		// Usable width scaled by the offset fraction gives the distance from the left border.
		cLine *= pPathOffsetPercentage;
		
		//apply offset towards road center
		pTargetPosition -= go.transform.right * (TrackData.trackWaypoints[i].leftWidth * TrackData.trackAIBorder);
		// Example: leftWidth 4, rightWidth 6, border 0.5. The target moves left by 2, then right
		// by 5 × 0.5 = 2.5, ending 0.5 right of the waypoint, the middle of the usable span.
		pTargetPosition += go.transform.right * cLine;
		
		DestroyImmediate(go);
	}
	
	/* Spline position with bounds check to reset to no higher or below the spline path */
	public Vector3 GetResetPosition(Vector3 aCurrentPosition) {
		
		Debug.Log (TrackData.trackPath);
		// Besides returning the spline point, this updates pSplineKnot, pSplineTangent and
		// trackProgression by reference.
		Vector3 splinepos = TrackData.trackPath.FindNearestPointWorld(aCurrentPosition,10, ref pSplineKnot, ref pSplineTangent, ref trackProgression);
		return new Vector3(splinepos.x, splinepos.y, splinepos.z);
	}
	
	
	void UpsideDownCheck() {
	
		// Only while slower than 2. A tilt where the dot of up vectors is below 0.3, about 72.5
		// degrees or more, that lasts over 1 second causes a reset. At higher speed the timer
		// keeps its value.
		if(rigidbody.velocity.magnitude < 2) {
			if(Vector3.Dot(transform.up, Vector3.up) < 0.3f) {
				pUpsideDownTime +=Time.deltaTime;
				if(pUpsideDownTime > 1f) {
					ResetKart();
					pUpsideDownTime = 0f;
				}
			} else {
				pUpsideDownTime = 0f;
			}
		}
		
	}
	
	void GetStuckCheck() {
	
		// Throttle beyond ±0.1 while slower than 2 for over 2 seconds counts as stuck and resets
		// the kart.
		if(rigidbody.velocity.magnitude < 2) {
			if(inputVerAxis > 0.1f || inputVerAxis < -0.1f) {
				pGetStuckTime +=Time.deltaTime;
				if(pGetStuckTime > 2f) {
					ResetKart();
					pGetStuckTime = 0f;
				}
			} else {
				pGetStuckTime = 0f;
			}
		}
		
	}
	
	public void ResumeGameMusic() {
		// Restores the music volume from the shared Misc settings after the final-lap jingle.
		Scripts.audioManager.SetMusicVolume("GameMusic", Data.Shared["Misc"].d["MusicVolume"].f);
	}

	#endregion
	
}
