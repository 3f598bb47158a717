/*
 * Drives a player kart each frame: before it finishes, the joystick and touch state set its
 * throttle, steering, jump and drift, and after it finishes, the kart follows the track waypoints
 * like an AI while the result is reported once. Per-frame progress, laps, items, time and position
 * are copied into the GameData player entry, which the other kart reads in split screen for
 * rubber-banding. UseItems runs between those copies, so the published item lists are already
 * updated.
 */
using UnityEngine;

public class KartPlayer : KartController {

	protected override void UpdateSpecific() {
	
		if(Input.GetAxis(playerInputResetAxis) > 0.1f && Scripts.levelScript.levelState == LevelScript.gameState.RACE) {
			ResetKart();
		}
		
		if(isFinished) {
			if(GameData.splitScreen) {
				// The per-player finished flag makes this block run only on the first finished
				// frame. The camera list is zero-based while player IDs start at 1.
				if(!GameData.playerData[playerID].playerControllerIsFinished) {
					GameData.playerData[playerID].playerControllerIsFinished = true;
					CameraManager.cameraList[playerID-1].GetComponent<CameraScript>().ShowResultsCamera();
					
					if(racePosition == 1) {
						Debug.LogWarning("Check finished first list");
						// Tracks are added only once, so the medal 10 value counts distinct tracks
						// won.
						if(GameData.finishedFirstTracks.IndexOf(Data.track) == -1) {
							Debug.LogWarning("not in list");
							GameData.finishedFirstTracks.Add(Data.track);
						}
						Debug.LogWarning("count: "+GameData.finishedFirstTracks.Count);
						Scripts.medalsManager.UpdateMedal(10, GameData.finishedFirstTracks.Count);
					}
					
					// Places 1 to 3 count as a finish; 4th or worse fails the race.
					if(racePosition <= 3) {
						Scripts.levelScript.FinishRaceSplitScreen(playerID);
					}	
					else {
						Scripts.levelScript.FailRaceSplitScreen(playerID);
					}
				}				
			}
			else {
				// In single player this report runs while the level state is not yet FINISHED.
				if(Scripts.levelScript.levelState != LevelScript.gameState.FINISHED) {
					GameData.playerData[playerID].playerControllerIsFinished = true;

					if(racePosition == 1) {
						Debug.LogWarning("Check finished first list");
						if(GameData.finishedFirstTracks.IndexOf(Data.track) == -1) {
							Debug.LogWarning("not in list");
							GameData.finishedFirstTracks.Add(Data.track);
						}
						Debug.LogWarning("count: "+GameData.finishedFirstTracks.Count);
						Scripts.medalsManager.UpdateMedal(10, GameData.finishedFirstTracks.Count);
					}
					
					if(racePosition <= 3) {
						Scripts.levelScript.FinishRace(playerID);
					}	
					else {
						Scripts.levelScript.FailRace(playerID);
					}
				}
			}			

		//AI
		if(TrackData.trackPath == null) {
			return;
		}

		// The progress fraction is turned into meters and then into a waypoint index. For example,
		// length 1000, progression 0.5 and step 10 give waypoint 50. An index equal to the count
		// wraps to 0.
		int currentWaypoint = (int) ((TrackData.trackLength*trackProgression))/TrackData.trackStep;

		if(currentWaypoint == TrackData.trackWaypoints.Count) {
			currentWaypoint = 0;
		}

		// The second test handles the finish-line wrap, where progression has reset near zero
		// while the target is still the last waypoint.
		if(trackProgression >= pTargetProgression || 
           (trackProgression < TrackData.trackFirstWaypointAlpha && pTargetProgression == TrackData.trackLastWaypointAlpha)) {
			
			pWaypointsToPass--;
			
			if(pWaypointsToPass <= 0) {
				float lastPathOffsetPercentage = pPathOffsetPercentage;
				// Every 10 to 14 waypoints a new lane is picked from five slots. The change is
				// limited to one slot: going from 0.25 to a pick of 1.0 gives 0.5.
				pWaypointsToPass = 10+Random.Range(0,5);
				float[] vals = {0.0f,0.25f,0.5f,0.75f,1.0f};
				
				pPathOffsetPercentage = vals[Random.Range(0,5)]; 
				
				if(Mathf.Abs(pPathOffsetPercentage-lastPathOffsetPercentage) > 0.25f) {
					if(pPathOffsetPercentage > lastPathOffsetPercentage) {
						pPathOffsetPercentage = lastPathOffsetPercentage+0.25f;
					}
					else {
						pPathOffsetPercentage = lastPathOffsetPercentage-0.25f;
					}
				}
				
				pPathOffsetPercentage = Mathf.Max(0, Mathf.Min(1, pPathOffsetPercentage));
			}
					
			pTargetProgression = TrackData.trackWaypoints[currentWaypoint].alpha;
			
			pTargetPosition = TrackData.trackPath.InterpCurve3D(0,TrackData.trackWaypoints[currentWaypoint].alpha, true)+TrackData.trackPath.transform.position;

			// A temporary object aimed 0.035 further along the curve supplies the local right
			// vector for the lane offset.
			GameObject temp = new GameObject();
			temp.transform.position = pTargetPosition;
			temp.transform.LookAt((TrackData.trackPath.InterpCurve3D(0, TrackData.trackWaypoints[currentWaypoint].alpha+0.035f, true)+TrackData.trackPath.transform.position));
			
			// The target moves left by the left half of the AI band, then right by the full band
			// width times the lane fraction. With widths 4 and 4 and a border of 0.5, lane 0.5
			// lands on the centre line.
			float laneOffset = TrackData.trackWaypoints[currentWaypoint].leftWidth*TrackData.trackAIBorder + TrackData.trackWaypoints[currentWaypoint].rightWidth*TrackData.trackAIBorder;
			laneOffset *= pPathOffsetPercentage;
			
			pTargetPosition -= temp.transform.right*(TrackData.trackWaypoints[currentWaypoint].leftWidth*TrackData.trackAIBorder);
			pTargetPosition += temp.transform.right*laneOffset;
			
			DestroyImmediate(temp);
		}
		
		//steering
		Vector3 targetDirection = pTargetPosition -transform.position;
		// The sign of the cross product's y component gives the side of the target, and positive
		// means turn right. The value grows with distance, so it is clamped below.
		float horAxis = -(Vector3.Cross(targetDirection,transform.forward).y)*0.3f;
		
		//drift
		Vector3 aheadDirection = TrackData.trackPath.InterpCurve3D(0, TrackData.trackWaypoints[currentWaypoint].alpha+0.1f, true)+TrackData.trackPath.transform.position-transform.position;
		// The kart drifts when the curve point 0.1 ahead lies more than 90 degrees off its
		// heading.
		float angleAhead = Vector3.Angle(transform.forward, aheadDirection.normalized);
		if(angleAhead > 90) {
			inputDrift = 1.0f;
		}
		else {
			inputDrift = 0.0f;
		}
		
		inputHorAxis = Mathf.Clamp(horAxis,-1,1);
		inputVerAxis = 1.0f;	
		
		inputLookBack = Input.GetAxis(playerInputLookBackAxis);
		
		}
		else {
			inputHorAxis = GameData.easyJoystick.JoystickAxis.x;
			
			inputVerAxis = GameData.easyJoystick.JoystickAxis.y;
			
			// Any forward joystick input becomes full throttle, and the touch forward control
			// forces it too.
			if(inputVerAxis > 0) {
				inputVerAxis = 1.0f;
			}
			
			if(GameData.touchForward > 0) {
				inputVerAxis = 1.0f;
			}
			
			inputLookBack = Input.GetAxis(playerInputLookBackAxis);
			
			if(Scripts.levelScript.levelState == LevelScript.gameState.RACE) {
				if(GameData.touchPrimaryFire > 0 || Input.GetKey(KeyCode.Z)) {
					// canJump latches until the button is released, so holding it jumps once.
					// inputDrift then stays at 1 until release sets it to 0.
					if(pKartScript.canJump && pKartScript.isGrounded) {
						pKartScript.canJump = false;
						pKartScript.Jump();
						Scripts.audioManager.PlaySFX("Effects/KartJump");
						
						inputDrift = 1.0f;
					}
				}
				else {
					pKartScript.canJump = true;
					inputDrift = 0.0f;
				}
			}
		}
		
		//cheats
		if(Data.cheats) {
			// Debug keys: the keypad equips items or applies a hit, and the number row sets medals
			// to 100.
			if(Input.GetKeyUp(KeyCode.Keypad1)) {
				hitPuddle("WaterDefault");
			}
			
			if(Input.GetKeyUp(KeyCode.Keypad2)) {
				equipItemTurbo();
			}
			if(Input.GetKeyUp(KeyCode.Keypad3)) {
				equipItemRocket();
			}
			if(Input.GetKeyUp(KeyCode.Keypad4)) {
				equipItemBalloon();
			}
			if(Input.GetKeyUp(KeyCode.Keypad5)) {
				equipItemTank();
			}
			if(Input.GetKeyUp(KeyCode.Keypad6)) {
				equipItemHammer();
			}
			if(Input.GetKeyUp(KeyCode.Keypad7)) {
				equipItemBlock();
			}
			if(Input.GetKeyUp(KeyCode.Keypad8)) {
				equipItemHoming();
			}
			if(Input.GetKeyUp(KeyCode.Keypad9)) {
				equipItemTornado();
			}
			
			if(Input.GetKeyUp(KeyCode.Keypad0)) {
				hitItemRocket();
			}
			
			if(Input.GetKeyDown(KeyCode.Alpha1)) {
				Scripts.medalsManager.UpdateMedal(8, 100);
			}
			if(Input.GetKeyDown(KeyCode.Alpha2)) {
				Scripts.medalsManager.UpdateMedal(7, 100);
			}
			if(Input.GetKeyDown(KeyCode.Alpha3)) {
				Scripts.medalsManager.UpdateMedal(3, 100);
			}
			if(Input.GetKeyDown(KeyCode.Alpha4)) {
				Scripts.medalsManager.UpdateMedal(4, 100);
			}
			if(Input.GetKeyDown(KeyCode.Alpha5)) {
				Scripts.medalsManager.UpdateMedal(10, 100);
			}
			if(Input.GetKeyDown(KeyCode.Alpha6)) {
				Scripts.medalsManager.UpdateMedal(6, 100);
			}
			if(Input.GetKeyDown(KeyCode.Alpha7)) {
				Scripts.medalsManager.UpdateMedal(5, 100);
			}
			if(Input.GetKeyDown(KeyCode.Alpha8)) {
				Scripts.medalsManager.UpdateMedal(2, 100);
			}
			if(Input.GetKeyDown(KeyCode.Alpha9)) {
				Scripts.medalsManager.UpdateMedal(9, 100);
			}
			if(Input.GetKeyDown(KeyCode.Alpha0)) {
				Scripts.medalsManager.UpdateMedal(1, 100);
			}			
		}

		GameData.playerData[playerID].playerControllerTrackProgression = trackProgression;
		GameData.playerData[playerID].playerControllerLaps = laps;
		
		UseItems();
		
		GameData.playerData[playerID].playerControllerItems = items;
		GameData.playerData[playerID].playerControlleritemsCount = itemsCount;
		
		// The total time includes the lap in progress.
		GameData.playerData[playerID].playerControllerRaceTime = raceTime+lapTime;
		GameData.playerData[playerID].playerControllerRacePosition = racePosition;
		
		if(GameData.splitScreen) {
			// Split screen assumes exactly players 1 and 2.
			int otherKartID = 0;
			
			if(playerID == 1) {
				otherKartID = 2;
			}
			else {
				otherKartID = 1;
			}

			float metersLength = TrackData.trackLength;
			
			// The distance gap in meters is (progression plus laps) times the track length, minus
			// the same for the other kart.
			float dstTrackProgression = (trackProgression*metersLength+laps*metersLength)-(GameData.playerData[otherKartID].playerControllerTrackProgression*metersLength+GameData.playerData[otherKartID].playerControllerLaps*metersLength);
			
			if(racePosition > GameData.playerData[otherKartID].playerControllerRacePosition) {
				// The handicap applies only when this kart is behind in position and the gap is
				// outside -30 to 20 m. A 50 m deficit gives -20, clamped to -8, so the handicap is
				// 8.
				if(dstTrackProgression <= -30.0f || dstTrackProgression > 20.0f) {
					pRubberbandHandicap = -Mathf.Clamp(dstTrackProgression*0.4f,-8.0f,8.0f);	
				}
				else {
					pRubberbandHandicap = 0.0f;	
				}
			}
			else {
				pRubberbandHandicap = 0.0f;	
			}
		}
	}
	
	void UseItems() {
	
		if(pGotHit) {
			return;
		}
		
		// Releasing the fire control re-arms it, so each press uses one item.
		if(GameData.touchSecondaryFire <= 0) {
			playerInputUsePressed = false;
		}
		
		if(items.Count > 0 && GameData.touchSecondaryFire > 0 && !playerInputUsePressed || 
			items.Count > 0 && GameData.touchSecondaryFire > 0 && !playerInputUsePressed) {
			playerInputUsePressed = true;
		
			// The front of the queue is used. An unknown name equips nothing but still uses up a
			// count.
			switch (items[0]){
				case "Balloon":
					equipItemBalloon();
					break;
				case "Block":
					equipItemBlock();
					break;
				case "Hammer":
					equipItemHammer();
					break;
				case "Homing":
					equipItemHoming();
					break;
				case "Rocket":
					equipItemRocket();
					break;
				case "Tornado":
					equipItemTornado();
					break;
				case "Tank":
					equipItemTank();
					break;
				case "Turbo":
					equipItemTurbo();
					break;
				
			}
			
			itemsCount[0]--;
			// items and itemsCount are parallel lists, so both lose their front entry together.
			if(itemsCount[0] == 0) {
				itemsCount.RemoveAt(0);	
				items.RemoveAt(0);	
			}
		}
	}
}
