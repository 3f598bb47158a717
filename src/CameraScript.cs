/*
 * Follow camera for one kart. Update reads look-back input and the smoothed frame time,
 * FixedUpdate places the camera for the current level state, and LateUpdate keeps the GameAudio
 * object at the camera's position. In INTRO it rides each intro camera in turn for the track's
 * animation length, then switches the level to COUNTDOWN. In COUNTDOWN it snaps behind the target;
 * in later states it eases toward a point behind and above it, or jumps between TV spots once
 * ShowResultsCamera is called. SetupCamera must give it a target before the first frame, because
 * Update reads target directly.
 */
using UnityEngine;
using System;

[RequireComponent(typeof(Camera))]
public class CameraScript : MonoBehaviour
{
	public float height = 1f;
	public float distance = 0.5f;
	public float nitroDistance = 1.2f;
	public float defaultFov = 45f;
	public float nitroFov = 55f;
	public float interpolation = 15f;
	public float angleInterpolation = 1.6f;
	public float lookatHeight;
	public Vector3 targetForward = new Vector3();
	public int playerID;
	
	public GameObject target;

	//Camera target shake
	public Vector3 shakeVector = Vector3.zero;
	public float targetSpeed;
	public float shakeAmount;
	public float panOffset;
	public float bankOffset;

	//Look backward
	private bool pLookBackward;
	private bool pLookingForward;
	
	//Private vars
	private float pDeltaTime;
	private float pCurrentFrame;
	private float pLastFrame;

	//Intro animation
	private float pIntroAnimationTime;
	private int pIntroCameraIndex;

	//TeleVision shot
	public bool showResultsCamera;

	public KartController kartController;
	private GameObject OVRController;
	private GameObject audio;
	

	//Awake
	private void Awake()
	{
		// The view stays off until the intro or SplitScreen turns it back on.
		gameObject.camera.enabled = false;
	}
	
	public void Initialize(int anAmount)
	{
		gameObject.name = "Camera" + anAmount;
		//Only split screen for 2 players
		if (anAmount > 1 && !GameData.splitScreen)
		{
			gameObject.SetActive(false);
		}

		// Clears the Interface and Skybox layer bits from the culling mask, so this camera draws
		// neither layer.
		gameObject.camera.cullingMask &= ~(1 << LayerMask.NameToLayer("Interface"));
		gameObject.camera.cullingMask &= ~(1 << LayerMask.NameToLayer("Skybox"));
		pIntroAnimationTime = 0;
		pIntroCameraIndex = 0;

		//OVR
		OVRController = GameObject.Find("OVRCameraController");
		if (OVRController != null)
		{
			if (!Data.ovr)
			{
				OVRController.SetActive(false);
			}
			else
			{
				// With OVR on, the controller sits at the camera's origin and takes its
				// orientation, and the plain camera view is turned off.
				OVRController.transform.parent = gameObject.transform;
				OVRController.transform.localPosition = Vector3.zero;
				OVRController.transform.localRotation = Quaternion.identity;
				gameObject.camera.enabled = false;
				OVRController.GetComponent<OVRCameraController>().FollowOrientation = gameObject.transform;
			}
		}
		audio = GameObject.Find("GameAudio");
	}
	
	public void SetupCamera(GameObject aTarget, string aSetting, int aPlayer)
	{
		target = aTarget;
		// Each value is read from the shared settings entry named by aSetting.
		height = Data.Shared["CarCameraSettings"].d[aSetting].d["Height"].f;
		lookatHeight = Data.Shared["CarCameraSettings"].d[aSetting].d["LookatHeight"].f;
		distance = Data.Shared["CarCameraSettings"].d[aSetting].d["Distance"].f;
		nitroDistance = Data.Shared["CarCameraSettings"].d[aSetting].d["NitroDistance"].f;
		defaultFov = Data.Shared["CarCameraSettings"].d[aSetting].d["FOV"].f;
		nitroFov = Data.Shared["CarCameraSettings"].d[aSetting].d["NitroFOV"].f;
		showResultsCamera = false;
		playerID = aPlayer;
		if(GameData.splitScreen)
		{
			// Split screen narrows both fields of view by 20 degrees; for example, 45 becomes 25.
			defaultFov -= 20;
			nitroFov -= 20;
		}
	}

	//Update
	private void Update()
	{
		if (Data.pause) { return; }
		if (target.GetComponent<KartController>().inputLookBack > 0)
		{
			pLookBackward = true;
		}
		else
		{
			pLookBackward = false;
		}
		// Stored for UpdateCamera, whose easing in FixedUpdate scales by this smoothed frame time.
		pDeltaTime = Time.smoothDeltaTime;
	}
	
	//Follow target
	public void FixedUpdate()
	{
		if (Data.pause) { return; }
		UpdateCamera();
	}

	public void LateUpdate()
	{
		if (Data.pause) { return; }
		audio.transform.position = gameObject.transform.position;
	}
	
	//----------------
	public void UpdateCamera()
	{
		// Shake fades by 5% each fixed step, so a shake of 1 falls to about 0.36 after 20 steps.
		shakeAmount *= 0.95f;
		shakeVector = new Vector3(UnityEngine.Random.Range(-1f, 1f), UnityEngine.Random.Range(-1f, 1f), UnityEngine.Random.Range(-1f, 1f)) * shakeAmount;
		targetSpeed = target.GetComponent<KartScript>().currentSpeed;
		switch (Scripts.levelScript.levelState) {
			
			case LevelScript.gameState.INTRO:
			{
				if (TrackData.introCameraList.Count > 0) {
					gameObject.camera.enabled = true;
					TrackData.skyboxCamera.camera.enabled = true;
					// Player 2's view stays off through the intro; SplitScreen turns it back on in
					// COUNTDOWN.
					if (playerID == 2) { this.camera.enabled = false; }
					transform.parent = TrackData.introCameraList[pIntroCameraIndex].transform;
					transform.localPosition = Vector3.zero;
					transform.localRotation = Quaternion.Euler(new Vector3(0, 180, 0));
					pIntroAnimationTime += Time.deltaTime;

					if (pIntroAnimationTime > TrackData.introCameraAnimationDuration * 0.98f) {
						transform.parent = null;
					}

					if (pIntroAnimationTime > TrackData.introCameraAnimationDuration) {
						pIntroAnimationTime = 0;
						pIntroCameraIndex += 1;
						// Past the last intro camera, the state changes to COUNTDOWN, so the
						// interface sequence starts only once.
						if (pIntroCameraIndex >= TrackData.introCameraList.Count) {
							transform.parent = null;
							Scripts.levelScript.levelState = LevelScript.gameState.COUNTDOWN;
							Scripts.interfacePanel.StartCoroutine(Scripts.interfacePanel.InterfacePanelSequence());
						}
					}
				}
				else {
					if (playerID == 2) { this.camera.enabled = true; }
					Scripts.levelScript.levelState = LevelScript.gameState.COUNTDOWN;
					Scripts.interfacePanel.StartCoroutine(Scripts.interfacePanel.InterfacePanelSequence());
				}
				break;
			}
			
			case LevelScript.gameState.COUNTDOWN:
			{
				if (!target) { return; }
				SplitScreen();
				transform.parent = null;
				// A Lerp with t = 1 returns the kart's forward outright, so the camera snaps
				// behind it with no easing.
				targetForward = Vector3.Lerp(targetForward, target.transform.forward, 1f);
				if (pLookBackward)
				{
					targetForward = -targetForward;
				}
				transform.position = target.transform.position + ((-targetForward) * distance) + Vector3.up * height;
				transform.LookAt(target.transform.position + Vector3.up * lookatHeight);
				this.camera.fieldOfView = defaultFov;
				break;
			}

			default:
			{
				if (!target) { return; }
				transform.parent = null;
				
				if (!showResultsCamera)
				{
					
					float currentDistance = 0;
					if (GameData.playerData[playerID].playerControllerNitroEnabled)
					{
						currentDistance = nitroDistance;
					}
					else
					{
						currentDistance = distance;
					}
					
					
					if (pLookBackward)
					{
						pLookingForward = false;
						// The offset becomes three times the reversed forward, which puts the
						// camera ahead of the kart at triple distance; a distance of 0.5 puts it
						// 1.5 units in front.
						targetForward = Vector3.Lerp(targetForward, -target.transform.forward * 3, 1f);
					}
					else
					{
						targetForward = target.transform.forward;
					}
					
					var position = target.transform.position + ((-targetForward) * currentDistance) + Vector3.up * height;
					// Raises the goal so that it stays at least height above the ground below it.
					position += Vector3.up * GetAdditionalHeight(position);
					var interp = (transform.position - position).magnitude;
					var direction = (transform.position - position).normalized;
					// Closes a share of the gap each step, capped at half. With interpolation 15
					// and pDeltaTime 0.02 the share is 0.3, so a 2-unit gap shrinks by 0.6.
					var amount = interp * Mathf.Min(0.5f, interpolation * pDeltaTime);
					
					var applyvector = transform.position - (direction * amount);
					
					transform.position = applyvector;
					
					var lookp = target.transform.position + Vector3.up * lookatHeight;
					transform.LookAt(lookp + shakeVector);

					CameraBanking();
				}
				else
				{
					for (int i = 0; i < TrackData.tvCameraDummyList.Count; i++)
					{
						// The last dummy within 30 units of the target wins, and the TV camera at
						// the same index gives the position. If no dummy is near, the camera stays
						// where it is.
						if (Vector3.Distance(target.transform.position, TrackData.tvCameraDummyList[i].transform.position) < 30)
						{
							transform.position = TrackData.tvCameraList[i].transform.position;
						}
					}
					transform.LookAt(target.transform.position + GetPanOffset());
					float dist = Vector3.Distance(transform.position, target.transform.position);	
					// The view narrows as the target moves away: at 50 units it is halfway between
					// defaultFov and 4. Lerp clamps, so past 100 units it stays at 4.
					float newFOV = Mathf.Lerp(defaultFov, 4, dist/100);
					this.camera.fieldOfView = newFOV;
				}
				break;
			}
		}
	}

	float GetAdditionalHeight(Vector3 anOrigin)
	{
		var ray = new Ray();
		ray.direction = Vector3.down;
		// The ray starts 4 units above the point and reaches 20 units down. If the ground is 0.4
		// below the point and height is 1, the lift is 0.6.
		ray.origin = anOrigin + (Vector3.up * 4);
		RaycastHit hit;
		if (Physics.Raycast(ray, out hit, 20, 4096))
		{
			float groundDistance = anOrigin.y - hit.point.y;

			if (groundDistance < height) 
			{
				return height - groundDistance;
			}
		}
		return 0;
	}

	private void CameraBanking()
	{
		kartController = target.GetComponent<KartController>();
		// Bank eases 10% per step toward a target built from steering and speed; a Mathf.Min given
		// one value just returns half the absolute speed.
		bankOffset = Mathf.Lerp(bankOffset, ((-kartController.inputHorAxis) * 1.5f) * Mathf.Min(Mathf.Abs(targetSpeed * 0.5f)), 0.1f);
		Vector3 bankRotation = transform.localEulerAngles + new Vector3(0, -bankOffset * 2.1f, bankOffset * 0.5f);
		// Yaws against the bank and rolls with it, blending only 7.5% of the way each step.
		transform.localRotation = Quaternion.Euler(Vector3.Lerp(transform.localEulerAngles, bankRotation, 0.075f));
	}

	public void ShakeCamera(float anAmount)
	{
		// Keeps the larger shake, so a weaker hit never cuts a stronger one short.
		if (anAmount > shakeAmount) { 
			shakeAmount = anAmount;
		}
	}
	
	public void ShowResultsCamera()
	{
		showResultsCamera = true;
		transform.position = TrackData.tvCameraList[0].transform.position;
	}

	Vector3 GetPanOffset() {
		var offsetVector = Vector3.zero;
		float dir = target.GetComponent<KartController>().inputHorAxis;

		if (target.GetComponent<KartController>().inputDrift > 0) {
			// Drifting pans the view with the steering and plain turning pans it against it. At
			// speed 40 with full steering, drifting aims at 1.4.
			panOffset = Mathf.Lerp(panOffset, dir * (targetSpeed / 40) * 1.4f, 0.025f);
		}
		else {
			panOffset = Mathf.Lerp(panOffset, -(dir * (targetSpeed / 40)), 0.025f);
		}

		offsetVector = target.transform.right * panOffset;
		return offsetVector;
	}
	
	public void SplitScreen()
	{
		// Turns the view back on where the intro kept it off: player 2's always, player 1's on a
		// track with no intro cameras.
		if (!this.camera.enabled) { this.camera.enabled = true; }
		if (TrackData.extraSkyboxCamera != null && !TrackData.extraSkyboxCamera.camera.enabled) { TrackData.extraSkyboxCamera.camera.enabled = true; }
		if(GameData.splitScreen)
		{
			if(GameData.verticalSplit)
			{
				if(playerID == 1)
				{
					// Viewport rects are clipped to the screen, so player 1 gets the right half
					// and player 2 the left half.
					camera.rect = new Rect(0.5f, 0, 1, 1);
				}
				if(playerID == 2)
				{
					camera.rect = new Rect(0, 0, 0.5f, 1f);
				}
			}
			else
			{
				if(playerID == 1)
				{
					// Horizontal split gives player 1 the top half and player 2 the bottom half.
					camera.rect = new Rect(0f, 0.5f, 1, 1);
				}
				if(playerID == 2)
				{
					camera.rect = new Rect(0, 0, 1, 0.5f);
				}
			}
		}
	}
}
