/*
 * Drives one racing kart: Initialize registers it in TrackData.kartList, attaches a controller
 * component chosen by name, sets up the rigidbody and collider, and loads the character, wheels,
 * shield and, depending on platform, particle effects and skid marks. Each Update reads the
 * controller's inputs to set speed, drift and steering, but only in the RACE and FINISHED level
 * states. The HIT and SKID states replace normal driving until the controller's timers reach zero.
 * The collision callbacks set isGrounded and slow the kart against walls, and the next Update
 * reads those values. LateUpdate draws skid marks and effects only after their init methods have
 * raised their flags, and both Update methods use objects that Initialize assigns, so Initialize
 * has to run first.
 */
using UnityEngine;

[RequireComponent(typeof(Rigidbody))]
[RequireComponent(typeof(CapsuleCollider))]
public class KartScript : MonoBehaviour
{
	public KartController controller;
	/// <summary>
	/// Shared by the halfpipe texture-side check and the wheel-smoke choice, where MIDDLE is
	/// treated the same as LEFT.
	/// </summary>
	private enum DirectionEnum { LEFT, MIDDLE, RIGHT };
	/// <summary>
	/// TANK keeps normal driving but lifts the off-track speed cap. TORNADO has no case of its own
	/// and falls to the default branch, so the kart drives normally.
	/// </summary>
	internal enum KartState { DEFAULT, HIT, SKID, TANK, TORNADO};
	/// <summary>
	/// pDrivingForward flips the sign of steering and of the wheel-roll delta. It is recomputed
	/// each frame from velocity against transform.forward.
	/// </summary>
	private Vector3 pSteeringAngle = new Vector3(); private bool pDrivingForward = true;
	/// <summary>
	/// Speed caps in units per second. Handicaps are added on top of 40, and off-track driving is
	/// held to 20 whatever the handicaps are.
	/// </summary>
	private float pMaxSpeed = 40.0f; private float pOffTrackMaxSpeed = 20.0f;
	/// <summary>
	/// Together these give a base jump launch speed of sqrt(2 * 1.5 * 60) = sqrt(180), about 13.4.
	/// </summary>
	private float pJumpHeight = 1.5f; private float pGravity = 60.0f;
	/// <summary>
	/// currentSpeed is signed and is clamped each grounded frame to between -10 and the handicapped
	/// maximum. forward is transform.forward turned by the drift yaw.
	/// </summary>
	public GameObject kart; public Vector3 forward = Vector3.zero; public float currentSpeed;
	/// <summary>
	/// Names read from the last driveable surface the ground ray hit. The texture name is the key
	/// into the WheelSmoke settings.
	/// </summary>
	private string pCurrentStreetMaterial = string.Empty; private string pCurrentStreetTexture = string.Empty;
	/// <summary>
	/// pDriftDirection is roughly inputHorAxis times currentSpeed/pMaxSpeed while drifting, and 0
	/// otherwise. pHornSoundDelay is a countdown in seconds.
	/// </summary>
	private DirectionEnum pDriftLeftOrRight = DirectionEnum.MIDDLE; private float pDriftDirection; private float pHornSoundDelay;
	/// <summary>
	/// The cube is created when the component is instantiated. Initialize hides it and turns off
	/// its collider, and afterwards it only serves as a rotation target for surface alignment.
	/// </summary>
	private GameObject pHelper = GameObject.CreatePrimitive(PrimitiveType.Cube); private Vector3 pOldPosition = new Vector3();
	/// <summary>
	/// Keeps the last ground hit point, so it is unchanged on frames where the ray misses.
	/// </summary>
	private float pImpactSoundDelay; private Vector3 pRayPosition = new Vector3();
	public bool canJump = true; internal KartState kartState = KartState.DEFAULT;
	
	/// <summary>
	/// Distance moved since the previous driving frame, made negative when driving forward, and
	/// used to roll the wheels.
	/// </summary>
	private Rigidbody pRigidBody; private CapsuleCollider pCollider; private float pPositionDelta;
	/// <summary>
	/// The collision callbacks set isGrounded. Hits, jumps and OnCollisionExit clear it.
	/// </summary>
	public bool isGrounded; public bool returnFromDrift;
	
	/// <summary>
	/// Seconds left before automatic animation selection may replace a one-shot clip.
	/// </summary>
	private GameObject pCharacter; private string pCharacterName = string.Empty; private float pAnimationOverride;
	private GameObject pWheelLF; private GameObject pWheelRF; private GameObject pWheelsBack;
	private float pWheelRadius; private float pWheelCircumference; private float pWheelRotation;
	private GameObject pKartShadow;
	
	/// <summary>
	/// One entry per wheel: the four KartSkidmark dummies.
	/// </summary>
	private GameObject[] pSkidMarkObject; private Vector3[] pSkidMarkOrigin = new Vector3[4];
	private Skidmarks[] pSkidMarkScript; private int[] pSkidMarkLastIndex;
	private DirectionEnum pTexturePosition = DirectionEnum.MIDDLE;
	
	private GameObject[] pDriftParticle; private GameObject[] pWheelSmoke;
	private GameObject pItemShield; private GameObject pExhaustEffect;
	
	// Delayed initialization vars
	private bool effects; private bool skidmarks;
	
	// UPDATE PERFORMANCE
	private float deltaTime; // Frame Time
	
	/// <summary>
	/// Order matters here. The controller must exist before its flags are read, and pWheelRadius
	/// must be set before InitializeEffects places its particles.
	/// </summary>
	public void Initialize(string aControllerName, string aController, int aPlayer)
	{
		// Adds the kart to the shared kart list first, before any other setup.
		TrackData.kartList.Add(this);
		// The random start staggers the first horn between karts.
		pHornSoundDelay = Random.Range(0.0f, 20.0f);
		// Adds the component by name, so "AI" gives "KartAI". The cast yields null unless that
		// component derives from KartController.
		gameObject.AddComponent("Kart" + aController); controller = gameObject.GetComponent("Kart" + aController) as KartController;
		(gameObject.GetComponent("Kart" + aController) as KartController).Initialize(aControllerName, aPlayer);
		
		// Assign controller character
		controller.controllerCharacter = aControllerName;
		
		// playerData is indexed by the playerID the controller holds after its own Initialize call
		// above.
		if (aController == "AI") { controller.isAIController = true; }
		else { GameData.playerData[controller.playerID].playerControllerName = controller.controllerName; }
		
		// Change rigidbody and collider properties
		pRigidBody = gameObject.GetComponent<Rigidbody>(); pRigidBody.freezeRotation = true; pRigidBody.useGravity = false;
		// Gravity force is scaled by mass, so this also changes how hard AI karts are pushed down
		// and how they collide.
		if (controller.isAIController) { pRigidBody.mass = 1.0f; }
		
		pCollider = gameObject.GetComponent<CapsuleCollider>();
		// Layer 10 is not among the layers (12 and 14) the ground raycasts look for, so the ray
		// does not stop on karts on this layer.
		pCollider.height = 0.2f; gameObject.layer = 10;
		
		// Configure Shadow Helper
		kart = gameObject.transform.FindChild("Kart").gameObject;
		kart.renderer.sharedMaterial = Loader.LoadMaterial("Shared", "Karts/Kart" + aControllerName + "_Material");
		pHelper.collider.enabled = false; pHelper.renderer.enabled = false;
		pHelper.transform.parent = GameObject.Find("KartAlignHelpers").transform;
		
		// Configure and play default animation.
		pCharacterName = Data.Shared["Karts"].d[aControllerName].d["Character"].s;
		pCharacter = Loader.LoadGameObject("Shared", "Characters/" + pCharacterName + "_Prefab");
		pCharacter.transform.parent = transform; pCharacter.transform.localPosition = Vector3.zero;
		// The parent is set twice. The first parenting puts the character at the kart root's
		// origin, and the second moves it under the model while keeping that world position, with
		// a 90° pitch to suit the model.
		pCharacter.transform.parent = kart.transform; pCharacter.transform.localRotation = Quaternion.Euler(90.0f, 0.0f, 0.0f);
		pCharacter.animation.CrossFade(pCharacterName + "Idle_Animation");
		
		// Load wheel gameobject types
		pWheelLF = kart.transform.FindChild("KartWheel_LFDummy").transform.FindChild("KartWheel_LF").gameObject; pWheelRF = kart.transform.FindChild("KartWheel_RFDummy").transform.FindChild("KartWheel_RF").gameObject;
		// The wheel size comes from the rendered bounds height, and the roll angle in
		// UpdateWheelRotation divides by the circumference derived from it.
		pWheelsBack = kart.transform.FindChild("KartWheels_Back").gameObject; pWheelRadius = pWheelLF.renderer.bounds.size.y; pWheelCircumference = pWheelRadius * Mathf.PI;
		
		// Kart shadow object
		pKartShadow = transform.FindChild("KartShadow").gameObject;
		
		// Load other gameobjects
		pItemShield = Loader.LoadGameObject("Shared", "Items/ItemShield_Prefab");
		// Kept hidden until equipItemTank, and hidden again when the tank timer runs out.
		pItemShield.SetActive(false);
		pItemShield.transform.parent = kart.transform; pItemShield.transform.localPosition = Vector3.zero; pItemShield.transform.localRotation = Quaternion.identity;
		
		// Set Skidmarks and Particles
		if (Data.platform == "Android" && aController == "Player") { InitializeEffects(); InitializeSkidMarks(); }
		else if (Data.platform != "Android") { InitializeEffects(); InitializeSkidMarks(); }
		
		controller.BuildPuddleSplash();
	}
	
	void Update()
	{
		// Pausing freezes movement, animation timers and sound cooldowns together.
		if (Data.pause) { return; }
		
		deltaTime = Time.deltaTime;
		
		// Update Kart Behavior
		UpdateKartBehavior();
		
		// Update Character Animations - Must be after kart behavior to set accurate drift animations
		UpdateCharacterAnimation();
	}
	
	/// <summary>
	/// Runs after every Update, so skid marks and effects use this frame's final pose and ground
	/// data.
	/// </summary>
	void LateUpdate()
	{
		if (skidmarks) { UpdateSkidMarks(); }
		if (effects) { UpdateEffects(); }
	}
	
	/// <summary>
	/// Runs once per rendered frame. Several steps are scaled by deltaTime / 0.0167, a 60 fps
	/// baseline: at 30 fps (deltaTime 0.033) that ratio is about 2.
	/// </summary>
	void UpdateKartBehavior()
	{
		// Outside RACE and FINISHED the kart does not move, and pOldPosition is not refreshed
		// either.
		if (Scripts.levelScript.levelState != LevelScript.gameState.RACE && Scripts.levelScript.levelState != LevelScript.gameState.FINISHED) { return; }
		
		pPositionDelta = Vector3.Distance(pOldPosition, this.transform.position);
		// For example, 0.5 units of forward travel becomes -0.5, which UpdateWheelRotation turns
		// into a roll angle.
		if (pDrivingForward) { pPositionDelta = -pPositionDelta; }
		
		// Checking for special Kart State and setting movement accordingly (this check will return true WHILE doing special kart state, which will stop regular movement)
		if (CheckSpecificKartState()) { return; }
		
		// Slow down the kart a bit constantly, so it doesn't get too crazy.
		currentSpeed *= 0.99f;
		
		// Set up controls for steering
		float tSteering = controller.inputHorAxis * Mathf.Max(1.0f, deltaTime / 0.0167f);
		
		if (isGrounded)
		{
			// Set drift values depending on player input + special kart states etc.
			if (controller.inputDrift > 0.0f)
			{
				returnFromDrift = true;
				// Lerp clamps t to 1, so the drift value jumps straight to its target. For
				// example, full right input at speed 20 with a max of 40 gives 0.5.
				pDriftDirection = Mathf.Lerp(pDriftDirection, controller.inputHorAxis * (currentSpeed / pMaxSpeed), 5.0f);
			}
			else
			{
				// Apply the excess oversteering and reset
				if (returnFromDrift)
				{
					// When a drift ends, the drift angle is added to the real heading once. A
					// drift of 0.5 turns the kart by 7.5°.
					transform.rotation = Quaternion.Euler(transform.eulerAngles + new Vector3(0.0f, pDriftDirection * 15.0f, 0.0f));
					returnFromDrift = false;
				}
				
				pDriftDirection = 0.0f;
			}
			
			// Increase or decrease speed
			currentSpeed += controller.inputVerAxis * (deltaTime / 0.0167f);
			currentSpeed = Mathf.Max(-10.0f, Mathf.Min(pMaxSpeed + controller.pRubberbandHandicap + controller.pSpeedHandicap, currentSpeed));
			
			// Besides not ascending height, offroad speed is lower
			if (controller.pDrivingOffTrack && controller.controllerState == KartController.ControllerState.RACING && kartState != KartState.TANK)
			{
				// Applied after the general clamp, so off-track speed cannot exceed 20 even with
				// positive handicaps.
				currentSpeed = Mathf.Max(-10.0f, Mathf.Min(currentSpeed, pOffTrackMaxSpeed));
			}
			
			// The movement direction is turned 6° per unit of drift, so a drift of 0.5 moves the
			// kart 3° off its facing.
			Quaternion tRotation = Quaternion.AngleAxis(6.0f * pDriftDirection, Vector3.up);
			forward = transform.forward; forward = tRotation * forward;
			
			// The current vertical velocity is kept so that gravity, jumps and hit launches are
			// not overwritten.
			rigidbody.velocity = (forward * currentSpeed) + new Vector3(0.0f, rigidbody.velocity.y, 0.0f);
			
			pSteeringAngle = new Vector3(0.0f, tSteering, 0.0f);
			// Steering is reversed when going backwards so the kart turns the way the input
			// points.
			if (pDrivingForward) { pSteeringAngle = new Vector3(0.0f, tSteering, 0.0f); }
			else { pSteeringAngle = new Vector3(0.0f, -tSteering, 0.0f); }
			
			float tOversteerLimit = 0.0f;
			// The turn per frame is min(|speed|, limit), so it grows with speed only up to the
			// limit. A player with no drift turns at most 1° per frame at full input, and at drift
			// 1 only 0.75°. AI or finished karts allow 1.3°, or 0.8° at full drift.
			if (controller.isAIController || controller.isFinished) { tOversteerLimit = 1.3f - Mathf.Abs(pDriftDirection) * 0.50f; }
			else { tOversteerLimit = 1.0f - Mathf.Abs(pDriftDirection) * 0.25f; }
			
			transform.Rotate(pSteeringAngle * Mathf.Min(Mathf.Abs(currentSpeed), tOversteerLimit));
			
			// Apply additional drift rotation to the kart gameobject, then check what street the raycast hits for alignment and if drifting on street
			kart.transform.rotation = Quaternion.Euler(kart.transform.eulerAngles + new Vector3(0.0f, pDriftDirection * 20.0f, 0.0f));
			GroundCheckAndAlignment();
		}
		else { AlignStraight(); }
		
		AlignShadowOnGround();
		
		// Set Gravity for Kart
		rigidbody.AddForce(new Vector3(0.0f, -pGravity * rigidbody.mass * (deltaTime / 0.0167f), 0.0f));
		
		// Kart Gameobject Alignment
		if (Vector3.Dot(rigidbody.velocity.normalized, this.transform.forward) >= 0.0f) { pDrivingForward = true; }
		else { pDrivingForward = false; }
		
		// Update Wheel Rotation
		UpdateWheelRotation();
		
		// Stored last so the next frame can measure distance travelled.
		pOldPosition = transform.position;
		pImpactSoundDelay -= deltaTime;
		pHornSoundDelay -= deltaTime;
	}
	
	/// <summary>
	/// Returns true while a state should replace normal driving, and resets itself to DEFAULT once
	/// the controller's timer for that state is at or below zero.
	/// </summary>
	bool CheckSpecificKartState()
	{
		switch (kartState)
		{
			case KartState.DEFAULT:
			{
				return false;
			}
			
			case KartState.HIT:
			{
				isGrounded = false;
				// Only 35% of normal gravity is applied, so the kart hangs in the air longer while
				// it spins.
				rigidbody.AddForce(new Vector3(0.0f, -pGravity * 0.35f * rigidbody.mass, 0.0f));
				
				float tSpinTimer = 0.0f;
				if (controller.controllerState == KartController.ControllerState.HITHAMMER) { tSpinTimer = controller.pStateHitHammerTime; }
				else { tSpinTimer = controller.pStateHitRocketTime; }
				
				// The remaining timer drives the Slerp (clamped to 0..1). As it counts down to 0
				// the model swings back to its rest pose of (-90, 180, 0).
				kart.transform.localRotation = Quaternion.Euler(Vector3.Slerp(new Vector3(-90.0f, 180.0f, 0.0f), new Vector3(-480.0f, 360.0f, -360.0f), tSpinTimer));
				
				if (tSpinTimer <= 0.0f)
				{
					kart.transform.localRotation = Quaternion.Euler(-90.0f, 180.0f, 0.0f);
					// Restoring rotation-only constraints releases the X/Z position lock that the
					// hit methods set.
					rigidbody.constraints = RigidbodyConstraints.FreezeRotation;
					kartState = KartState.DEFAULT;
				}
				
				return true;
			}
			
			case KartState.SKID:
			{
				rigidbody.AddForce(new Vector3(0.0f, -pGravity * rigidbody.mass, 0.0f));
				
				// One full turn per unit of hazard time. The +180 matches the model's rest yaw, so
				// the spin ends facing forward.
				float tSpinAngle = controller.pStateHazardTime * 360.0f + 180.0f;
				
				kart.transform.localRotation = Quaternion.Euler(new Vector3(-90.0f, tSpinAngle, 0.0f));
				pKartShadow.transform.localRotation = Quaternion.Euler(new Vector3(-90.0f, tSpinAngle, 0.0f));
				
				if (controller.pStateHazardTime <= 0.0f) { kart.transform.localRotation = Quaternion.Euler(-90.0f, 180.0f, 0.0f); kartState = KartState.DEFAULT; }
				
				return true;
			}
			
			case KartState.TANK:
			{
				// Returns false, so the kart keeps driving normally throughout the tank.
				if (controller.pStateEquipTankTime <= 0.0f) { pItemShield.SetActive(false); kartState = KartState.DEFAULT; }
				return false;
			}
				
			default:
			{
				return false;
			}
		}
	}
	
	/// <summary>
	/// X/Z positions are frozen and speed is zeroed, so the kart pops straight up at about 13.4
	/// units per second.
	/// </summary>
	public void hitItemRocket()
	{
		kartState = KartState.HIT;
		isGrounded = false;
		currentSpeed = 0.0f;
		// Camera shake is only applied for non-AI karts, which have a player camera.
		if (!controller.isAIController) { CameraManager.ShakeCamera(1.5f, controller.playerID); }
		
		rigidbody.constraints = RigidbodyConstraints.FreezePositionX | RigidbodyConstraints.FreezePositionZ | RigidbodyConstraints.FreezeRotation;
		rigidbody.velocity = new Vector3(0.0f, CalculateJumpVerticalSpeed(), 0.0f);
	}
	
	public void hitItemHammer()
	{
		kartState = KartState.HIT;
		isGrounded = false;
		currentSpeed = 0.0f;
		if (!controller.isAIController) { CameraManager.ShakeCamera(1.5f, controller.playerID); }
		
		rigidbody.constraints = RigidbodyConstraints.FreezePositionX | RigidbodyConstraints.FreezePositionZ | RigidbodyConstraints.FreezeRotation;
		rigidbody.velocity = new Vector3(0.0f, CalculateJumpVerticalSpeed(), 0.0f);
	}
	
	public void hitHazard() { kartState = KartState.SKID; }
	
	/// <summary>
	/// The sound and shake are limited to once every 0.4 s, but each call still removes 10% of the
	/// speed.
	/// </summary>
	public void hitItemBlock()
	{
		if (!controller.isAIController && pImpactSoundDelay <= 0.0f)
		{
			pImpactSoundDelay = 0.4f;
			if (Scripts.levelScript.levelState != LevelScript.gameState.FINISHED)
			{
				Scripts.audioManager.PlaySFX3D("Effects/KartCollision" + Random.Range(1, 4), this.transform.gameObject);
			}
			CameraManager.ShakeCamera(0.1f, controller.playerID);
		}
		
		currentSpeed = currentSpeed * 0.9f;
	}
	
	public void hitItemTornado()
	{
		isGrounded = false;
		currentSpeed = 10.0f;
		// This launch does not change kartState, so normal driving resumes once the kart is
		// grounded. The upward part is 2.5 × 13.4, about 33.5.
		rigidbody.velocity = (rigidbody.velocity * 0.5f) + new Vector3(0.0f, CalculateJumpVerticalSpeed() * 2.5f, 0.0f);
	}
	
	public void equipItemTank() { kartState = KartState.TANK; pItemShield.SetActive(true); }
	
	/// <summary>
	/// Blocks UpdateCharacterAnimation for 90% of the clip, so the automatic choice cross-fades in
	/// just before the clip ends.
	/// </summary>
	public void PlayUseAnimation() { pAnimationOverride = pCharacter.animation[pCharacterName + "Use_Animation"].length * 0.9f; pCharacter.animation.CrossFade(pCharacterName + "Use_Animation", 0.1f); }
	public void PlayHitAnimation() { pAnimationOverride = pCharacter.animation[pCharacterName + "Hit_Animation"].length * 0.9f; pCharacter.animation.CrossFade(pCharacterName + "Hit_Animation", 0.1f); }
	public void PlayYeahAnimation() { pAnimationOverride = pCharacter.animation[pCharacterName + "Yeah_Animation"].length * 0.9f; pCharacter.animation.CrossFade(pCharacterName + "Yeah_Animation", 0.1f); }
	
	/// <summary>
	/// Other colliders are told apart only by their names containing "InvisibleWall" or "Kart".
	/// </summary>
	void OnCollisionEnter(Collision collision)
	{
		if (Data.pause) { return; }
		
		foreach (ContactPoint contact in collision.contacts)
		{
			if (contact.otherCollider.name.Contains("InvisibleWall"))
			{
				// A sound plays only once the cooldown has gone below zero and the kart is moving
				// faster than 2.
				if (pImpactSoundDelay < 0.0f && currentSpeed > 2f && !controller.isAIController)
				{
					pImpactSoundDelay = 0.1f;
					if (Scripts.levelScript.levelState != LevelScript.gameState.FINISHED)
					{
						Scripts.audioManager.PlaySFX3D("Effects/KartCollision" + Random.Range(1, 4), this.transform.gameObject);
					}	
				}
				// Impact Sparks for wall ramming
				if (currentSpeed > 10f)
				{
					GameObject tImpactSparks = Loader.LoadGameObject("Shared", "Effects/ImpactSparks_PS");
					tImpactSparks.transform.position = contact.point;
					tImpactSparks.transform.forward = contact.normal;
					Destroy(tImpactSparks, 1.5f);
				}
			}
			
			// Impact Sparks for kart collisions
			if (contact.otherCollider.name.Contains("Kart"))
			{
				if (pImpactSoundDelay < 0.0f)
				{
					// AI karts get a random 0.5–10.5 s cooldown, so collisions between AI karts
					// rarely make a sound.
					if (controller.isAIController) { pImpactSoundDelay = 0.5f + Random.Range(0.0f, 10.0f); }
					else { pImpactSoundDelay = 0.1f; }
					if (Scripts.levelScript.levelState != LevelScript.gameState.FINISHED)
					{
						Scripts.audioManager.PlaySFX3D("Effects/KartCollision" + Random.Range(1, 4), this.transform.gameObject);
					}
					
					GameObject tImpactSparks = Loader.LoadGameObject("Shared", "Effects/SmallImpactSparks_PS");
					tImpactSparks.transform.position = contact.point;
					tImpactSparks.transform.forward = contact.normal;
					tImpactSparks.transform.parent = this.transform;
					Destroy(tImpactSparks, 1.5f);
				}
				// Kart Horn
				if (pHornSoundDelay <= 0.0f)
				{
					if (Scripts.levelScript.levelState != LevelScript.gameState.FINISHED)
					{
						Scripts.audioManager.PlaySFX3D("Characters/" + controller.controllerCharacter + "/" + controller.controllerCharacter + "Horn", this.transform.gameObject);
					}
					pHornSoundDelay = Random.Range(3.0f, 20.0f);
				}
			}
		}
	}
	
	/// <summary>
	/// Leaving any collider clears the flag. OnCollisionStay sets it again on the next physics step
	/// while any non-wall contact remains.
	/// </summary>
	void OnCollisionExit(Collision collision)
	{
		isGrounded = false;
	}
	
	void OnCollisionStay(Collision collision)
	{
		if (Data.pause) { return; }
		
		foreach (ContactPoint contact in collision.contacts)
		{
			// On each physics step in contact with a wall, the heading is bent 0.05 along the wall
			// on the side given by the dot product with transform.right.
			if (contact.otherCollider.name.Contains("InvisibleWall")) //Wall
			{
				Debug.DrawRay(contact.point, contact.normal, Color.white, 5);
				Vector3 tPrevMovement = transform.forward;

				float tDirection = Vector3.Dot(contact.normal.normalized, transform.right.normalized);
				if (tDirection > 0.0f) { transform.forward -= Vector3.Cross(Vector3.up, contact.normal) * 0.05f; }
				else { transform.forward -= Vector3.Cross(contact.normal, Vector3.up) * 0.05f; }
				
				// Head-on contact (dot 1) keeps 70% of the speed per contact, while a glancing
				// contact keeps almost all of it.
				currentSpeed *= 1.0f - Mathf.Abs(Vector3.Dot(contact.normal.normalized, transform.forward.normalized)) * 0.3f;
			}
			else { isGrounded = true; }
		}
	}
	
	public void Jump()
	{
		// The launch speed is 0.65 × 13.4, about 8.7, which by v²/2g with g = 60 reaches about
		// 0.63 units, well below pJumpHeight.
		rigidbody.velocity = new Vector3(rigidbody.velocity.x, CalculateJumpVerticalSpeed() * 0.65f, rigidbody.velocity.z);
		isGrounded = false;
	}
	
	/// <summary>
	/// v = sqrt(2gh) gives the launch speed needed to reach pJumpHeight under a constant pGravity.
	/// </summary>
	float CalculateJumpVerticalSpeed() { return Mathf.Sqrt(2 * pJumpHeight * pGravity); }
	
	/// <summary>
	/// The ray starts 1 unit above the pivot, reaches 20 units down and only hits layers 12 and 14.
	/// A miss leaves the shadow's rotation as it was and reuses the old hit point.
	/// </summary>
	void AlignShadowOnGround()
	{
		RaycastHit tCheck = new RaycastHit();
		if (Physics.Raycast(new Ray() { origin = this.transform.position + Vector3.up, direction = Vector3.down }, out tCheck, 20.0f, 1 << 12 | 1 << 14))
		{
			pHelper.transform.position = kart.transform.position;
			// Crossing -right with the surface normal gives a forward that lies on the slope.
			// LookAt with the normal as up, followed by the -90° pitch, matches the model's rest
			// orientation.
			Vector3 surfaceForward = Vector3.Cross(-transform.right, tCheck.normal);
			pHelper.transform.LookAt(kart.transform.position + surfaceForward, tCheck.normal);
			pHelper.transform.Rotate(-90, 0, 0);
			pHelper.transform.rotation = Quaternion.Euler(pHelper.transform.eulerAngles + new Vector3(0.0f, pDriftDirection * 20.0f, 0.0f));
			pKartShadow.transform.rotation = pHelper.transform.rotation;
			pKartShadow.transform.rotation = Quaternion.Euler(pKartShadow.transform.eulerAngles + new Vector3(0.0f, pDriftDirection * 20.0f, 0.0f));

			pRayPosition = tCheck.point;
		}
		
		// The shadow sits 90% of the way down to the ground plus 0.1. A kart 2 units above the
		// ground puts it at -1.7 locally.
		pKartShadow.transform.localPosition = new Vector3(0.0f, (pRayPosition.y - transform.position.y) * 0.9f, 0) + new Vector3(0.0f, 0.1f, 0.0f);
	}
	
	void GroundCheckAndAlignment()
	{
		RaycastHit tCheck = new RaycastHit();
		if (Physics.Raycast(new Ray() { origin = this.transform.position + Vector3.up, direction = Vector3.down }, out tCheck, 20.0f, 1 << 12 | 1 << 14))
		{
			pHelper.transform.position = kart.transform.position;
			Vector3 surfaceForward = Vector3.Cross(-transform.right, tCheck.normal);
			pHelper.transform.LookAt(kart.transform.position + surfaceForward, tCheck.normal);
			pHelper.transform.Rotate(-90, 0, 0);

			// Each grounded frame closes 25% of the remaining gap to the surface tilt, which
			// smooths the change between slopes.
			kart.transform.rotation = Quaternion.Slerp(kart.transform.rotation, pHelper.transform.rotation, 0.25f);
			pKartShadow.transform.rotation = Quaternion.Slerp(pKartShadow.transform.rotation, pHelper.transform.rotation, 0.25f);

			pRayPosition = tCheck.point;
			
			// Check if drifting onto a special tile
			if (tCheck.collider.name.Contains("Puddle"))
			{
				controller.hitPuddle(tCheck.collider.name);
				controller.pDrivingOffTrack = false;
				return;
			}
			else if (tCheck.collider.name.Contains("Turbo"))
			{
				controller.hitTurboPad();
				controller.pDrivingOffTrack = false;
				return;
			}
			else if (tCheck.collider.name.Contains("Hazard"))
			{
				controller.hitHazard(tCheck.collider.name);
				controller.pDrivingOffTrack = false;
				return;
			}

			// Grab meshfilter & meshrenderer assigned to the driving surface object
			Mesh tMasterMesh = tCheck.collider.gameObject.GetComponent<MeshFilter>().mesh;
			MeshRenderer tMasterRenderer = tCheck.collider.GetComponent<MeshRenderer>();
		 
			if (tMasterMesh != null && tMasterRenderer != null)
			{
				int tMatIndex = 0;
				int tTriangleCount = 0;
				int tMaterialCount = tMasterMesh.subMeshCount;
				int[] tMaterialIndexTotals = new int[tMaterialCount];
		 
				// The hit triangle's submesh is found from running triangle totals. With submeshes
				// of 100 and 50 triangles, triangle 120 passes 99 and falls at or below 149, so
				// tMatIndex is 2 and materials[1] is used.
				for (int i = 0; i < tMaterialCount; i++) { tMaterialIndexTotals[i] = (tMasterMesh.GetTriangles(i).Length) / 3; }
				for (int i = 0; i < tMaterialCount; i++)
				{
					tTriangleCount += tMaterialIndexTotals[i];
					if (tCheck.triangleIndex <= tTriangleCount - 1) { tMatIndex = i + 1; break; }
				}

				pCurrentStreetMaterial = tCheck.transform.renderer.materials[tMatIndex-1].name;
				if ((tCheck.transform.renderer.materials[tMatIndex-1].mainTexture) != null) { pCurrentStreetTexture = tCheck.transform.renderer.materials[tMatIndex-1].mainTexture.name; }
				else { pCurrentStreetTexture = "Default"; }
				
				// Set Texture position for halfpipes
				pTexturePosition = DirectionEnum.MIDDLE;
				// For halfpipes, the U coordinate picks the side. Once a street is hit the result
				// is LEFT or RIGHT, and UpdateEffects uses it to choose the left or right smoke
				// settings.
				if (tCheck.textureCoord.x <= 0.5f) { pTexturePosition = DirectionEnum.LEFT; }
				else { pTexturePosition = DirectionEnum.RIGHT; }

				// Check if materials are slow materials; the first match decides
				foreach (DicEntry tSlowMats in Data.Shared["Tracks"].d[Data.track].d["SlowMaterials"].l)
				{
					// The match is a substring test. With an empty SlowMaterials list the
					// off-track flag keeps its previous value.
					if (pCurrentStreetMaterial.Contains(tSlowMats.s)) { controller.pDrivingOffTrack = true; break; }
					else { controller.pDrivingOffTrack = false; }
				}
			}
			else
			{
				pCurrentStreetMaterial = "Default";
				pCurrentStreetTexture = "Default";
			}
		}
	}
	
	/// <summary>
	/// In the air, the model eases back toward its rest pose at 1% of the remaining angle per
	/// frame.
	/// </summary>
	void AlignStraight()
	{
		Quaternion pTarget = Quaternion.Euler(-90.0f, 0.0f, 0.0f);
		kart.transform.localRotation = Quaternion.Slerp(kart.transform.localRotation, Quaternion.Euler(-90.0f, 180.0f, 0.0f), 0.01f);
	}
	
	void UpdateCharacterAnimation()
	{
		// Clips are only chosen automatically once the override time has run out. Until then the
		// override counts down instead.
		if (pAnimationOverride <= 0.0f)
		{
			if (Scripts.levelScript.levelState == LevelScript.gameState.RACE && !controller.isFinished)
			{
				if (pDrivingForward)
				{
					// Drift or Use Move
					if (controller.inputHorAxis > 0.1f) { pCharacter.animation.CrossFade(pCharacterName + "Right_Animation", 0.3f); }
					if (controller.inputHorAxis < -0.1f) { pCharacter.animation.CrossFade(pCharacterName + "Left_Animation", 0.3f); }
					
					// Don't play animation if not changing direction!
					if (Mathf.Abs(controller.inputHorAxis) < 0.1f) { pCharacter.animation.CrossFade(pCharacterName + "Idle_Animation", 0.3f);  }
				}
				else { pCharacter.animation.CrossFade(pCharacterName + "Reverse_Animation", 0.3f); }
			}
			
			if (controller.isFinished)
			{
				// Positions 1 to 3 get the victory clip and every other position gets the defeat
				// clip.
				if (controller.racePosition <= 3) { pCharacter.animation.CrossFade(pCharacterName + "Victory_Animation", 0.3f); }
				else { pCharacter.animation.CrossFade(pCharacterName + "Defeat_Animation", 0.3f); }
			}
		}
		else { pAnimationOverride -= deltaTime; }
	}
	
	void UpdateWheelRotation()
	{
		// Distance is converted to degrees as delta / circumference × 360. With a circumference of
		// 1, moving 0.5 forward rolls the wheels by -180°.
		pWheelRotation += (pPositionDelta / pWheelCircumference * 360);
		// The front wheels' parent dummies steer up to ±25° about local Z at full input,
		// independent of speed.
		pWheelLF.transform.parent.transform.localRotation = Quaternion.Euler(0f, 0f, controller.inputHorAxis * 25f);
		pWheelRF.transform.parent.transform.localRotation = Quaternion.Euler(0f, 0f, controller.inputHorAxis * 25f);
		
		pWheelLF.transform.localRotation = Quaternion.Euler(pWheelRotation, 0.0f, 0.0f);
		pWheelRF.transform.localRotation = Quaternion.Euler(pWheelRotation, 0.0f, 0.0f);
		pWheelsBack.transform.localRotation = Quaternion.Euler(pWheelRotation, 0.0f, 0.0f);
	}

	void InitializeSkidMarks()
	{
		pSkidMarkObject = new GameObject[4]; pSkidMarkScript = new Skidmarks[4];
		pSkidMarkLastIndex = new int[4];
		
		for (int i = 0; i < 4; i++)
		{
			// Each wheel gets its own mesh object parented under KartSkidMarks, and its last index
			// starts at -1, the same value UpdateSkidMarks stores when a trail breaks.
			pSkidMarkObject[i] = new GameObject();

			pSkidMarkObject[i].name = transform.name + "Skidmark" + i;
			pSkidMarkObject[i].AddComponent<MeshFilter>();
			pSkidMarkObject[i].AddComponent<MeshRenderer>(); pSkidMarkObject[i].GetComponent<MeshRenderer>().castShadows = false;
			pSkidMarkObject[i].renderer.sharedMaterial = Loader.LoadMaterial("Shared", "Effects/Skidmarks_Material");
			pSkidMarkObject[i].AddComponent<Skidmarks>();

			pSkidMarkScript[i] = pSkidMarkObject[i].GetComponent<Skidmarks>();
			pSkidMarkObject[i].transform.parent = GameObject.Find("KartSkidMarks").transform;
			pSkidMarkLastIndex[i] = -1;
		}
		
		// The flag is raised only after all four entries are filled, so LateUpdate never reads
		// partial arrays.
		skidmarks = true;
	}
	
	void UpdateSkidMarks()
	{
		// Change width depending on speed, with the maximum being 0.7f for MP
		float tSpeedWidth = Mathf.Min(0.7f, currentSpeed * 0.01f);
		Vector3 tCurbOffset = new Vector3(0.0f, 0.0f, 0.0f);
		
		// Marks are drawn only while drifting, grounded and within 0.1 above the last ground hit,
		// which leaves out curb drifts and jumps.
		if (controller.inputDrift > 0.0f && isGrounded && ((transform.position.y - pRayPosition.y) < 0.1f))
		{
			// Wheel position, + small offset to help mesh forming and minimize Z fighting
			// Deactivate for Curb drifting and Jumps!
			
			for (int i = 0; i < 4; i++)
			{
				// Each call gets back the index from the previous one, which links consecutive
				// marks into one trail.
				pSkidMarkLastIndex[i] = pSkidMarkScript[i].AddSkidMark(kart.transform.FindChild("KartSkidmark" + (i+1) + "_Dummy").transform.position + new Vector3(0.0f, 0.02f, 0.0f), kart.transform.forward, tSpeedWidth, pSkidMarkLastIndex[i], "Tarmac");
			}
		}
		else { for (int i = 0; i < 4; i++) { pSkidMarkLastIndex[i] = -1; } }

	}
	
	void InitializeEffects()
	{
		pDriftParticle = new GameObject[2];
		pWheelSmoke = new GameObject[2];

		for (int i = 0; i < 2; i++)
		{
			// The two drift and two smoke emitters sit on the first two skidmark dummies, offset
			// pWheelRadius along local Z.
			pDriftParticle[i] = Loader.LoadGameObject("Shared", "Effects/KartDrift_PS");
			pDriftParticle[i].particleSystem.renderer.sharedMaterial = Loader.LoadMaterial("Shared", "Effects/KartDrift_Material");
			pDriftParticle[i].transform.parent = kart.transform.FindChild("KartSkidmark" + (i+1) + "_Dummy").transform;
			pDriftParticle[i].transform.localPosition = new Vector3(0.0f, 0.0f, pWheelRadius);
			
			pWheelSmoke[i] = Loader.LoadGameObject("Shared", "Effects/KartWheelSmoke_PS");
			pWheelSmoke[i].particleSystem.renderer.sharedMaterial = Loader.LoadMaterial("Shared", "Effects/KartDrift_Material");
			pWheelSmoke[i].transform.parent = kart.transform.FindChild("KartSkidmark" + (i+1) + "_Dummy").transform;
			pWheelSmoke[i].transform.localPosition = new Vector3(0.0f, 0.0f, pWheelRadius);
		}
		
		pExhaustEffect = Loader.LoadGameObject("Shared", "Effects/ExhaustDefault_PS");
		pExhaustEffect.transform.parent = kart.transform; pExhaustEffect.transform.localPosition = Vector3.zero; pExhaustEffect.transform.localRotation = Quaternion.Euler(-90.0f, 180.0f, 0.0f);
		// Set last, for the same reason as the skid-mark flag.
		effects = true;
	}
	
	void UpdateEffects()
	{
		DicEntry tWheelSmokeSettings;
		// Settings are looked up by the current street texture name, falling back to the "Default"
		// entry.
		if (Data.Shared["WheelSmoke"].d.ContainsKey(pCurrentStreetTexture)) { tWheelSmokeSettings = Data.Shared["WheelSmoke"].d[pCurrentStreetTexture]; }
		else { tWheelSmokeSettings = Data.Shared["WheelSmoke"].d["Default"]; }

		if (pTexturePosition == DirectionEnum.LEFT || pTexturePosition == DirectionEnum.MIDDLE)
		{
			if (tWheelSmokeSettings.d["LeftEnabled"].b && isGrounded)
			{
				for (int i = 0; i < 2; i++)
				{
					// Unity adds " (Instance)" to a renderer's instantiated material name, so this
					// comparison loads a new material only when the surface setting changes.
					if (pWheelSmoke[i].particleSystem.renderer.material.name != tWheelSmokeSettings.d["LeftMaterial"].s + "_Material (Instance)")
					{
						Debug.Log("Loading new wheel smoke");
						pWheelSmoke[i].particleSystem.renderer.material = Loader.LoadMaterial("Shared", "WheelSmoke/" + tWheelSmokeSettings.d["LeftMaterial"].s + "_Material");
					}
					pWheelSmoke[i].particleSystem.enableEmission = true;
				}
			}
			else { for (int i = 0; i < 2; i++) { pWheelSmoke[i].particleSystem.enableEmission = false; } }	
		}
		else
		{
			if (tWheelSmokeSettings.d["RightEnabled"].b && isGrounded)
			{
				for (int i = 0; i < 2; i++)
				{
					if (pWheelSmoke[i].particleSystem.renderer.material.name != tWheelSmokeSettings.d["RightMaterial"].s + "_Material (Instance)")
					{
						Debug.Log("Loading new wheel smoke");
						pWheelSmoke[i].particleSystem.renderer.material = Loader.LoadMaterial("Shared", "WheelSmoke/" + tWheelSmokeSettings.d["RightMaterial"].s + "_Material");
					}
					pWheelSmoke[i].particleSystem.enableEmission = true;
				}
			}
			else { for (int i = 0; i < 2; i++) { pWheelSmoke[i].particleSystem.enableEmission = false; } }
		}
		
		// Drift particles show only while drifting on the ground, whatever the surface is.
		if (controller.inputDrift > 0.0f && isGrounded) { for (int i = 0; i < 2; i++) { pDriftParticle[i].particleSystem.enableEmission = true; } }
		else { for (int i = 0; i < 2; i++) { pDriftParticle[i].particleSystem.enableEmission = false; } }

		// The exhaust only runs while the kart is nearly stopped, below speed 2 in either
		// direction.
		if (Mathf.Abs(currentSpeed) < 2.0f) { foreach (ParticleSystem p in pExhaustEffect.GetComponentsInChildren<ParticleSystem>()) { p.enableEmission = true; } }
		else { foreach (ParticleSystem p in pExhaustEffect.GetComponentsInChildren<ParticleSystem>()) { p.enableEmission = false; } }
	}
	
	public void EnableKartShadowPlane() { pKartShadow.SetActive(true); }
	public void DisableKartShadowPlane() { pKartShadow.SetActive(false); }
}
