/*
 * Drives a computer-controlled kart by setting the same horizontal and vertical input axes a
 * player would set. UpdateSpecific follows the track's waypoints toward a point placed across the
 * track width by a lane offset, then calls CalculateSpeed for rubber-banding against the human
 * player and UseItems to spend held items. Between frames it keeps the current target point and
 * progression, the lane offset and its waypoint countdown, and the timers for item use and bonus
 * items.
 */
using UnityEngine;

public class KartAI : KartController {
	protected override void UpdateSpecific(){
		
		if(TrackData.trackPath == null) return;
		
		// Maps progression to a waypoint index: the product is cast to int, then divided by the
		// step, e.g. length 1000, progression 0.505, step 10 gives 505 / 10 = 50.
		int tTrackWaypoint = (int) (TrackData.trackLength * trackProgression)/ TrackData.trackStep;
		
		// At progression 1.0 the index equals the list count, so it wraps to the first waypoint
		// instead of reading past the end.
		if(tTrackWaypoint == TrackData.trackWaypoints.Count) tTrackWaypoint = 0;
		
		// A new target is chosen once the kart passes the current one, or when it has crossed the
		// start line while still aiming at the last waypoint, whose alpha is larger than any
		// progression just after the line.
		if(trackProgression >= pTargetProgression || (trackProgression < TrackData.trackFirstWaypointAlpha && pTargetProgression == TrackData.trackLastWaypointAlpha))
		{
			pWaypointsToPass--;
			
			// Every 10 to 14 waypoints the kart picks a new lane across the usable track width,
			// from 0 (left edge) to 1 (right edge).
			if(pWaypointsToPass <= 0)
			{
				float tLastOffset = pPathOffsetPercentage;
				
				pWaypointsToPass = 10 + Random.Range(0, 5);
				
				float [] tOffsets = new float[5] {0f, 0.25f, 0.5f, 0.75f, 1f};
			
				pPathOffsetPercentage = tOffsets[Random.Range(0, 5)];
				// A lane change moves at most one 0.25 step, e.g. from 0.25 a draw of 1 becomes
				// 0.5.
				if(Mathf.Abs(pPathOffsetPercentage - tLastOffset) > 0.25f)
				{
					if(pPathOffsetPercentage > tLastOffset)
					{
						pPathOffsetPercentage = tLastOffset + 0.25f;
					}
					else
					{
						pPathOffsetPercentage = tLastOffset - 0.25f;
					}
				}
				
				pPathOffsetPercentage = Mathf.Max(0, Mathf.Min(1, pPathOffsetPercentage));
			}
			
			pTargetProgression = TrackData.trackWaypoints[tTrackWaypoint].alpha;
			pTargetPosition = TrackData.trackPath.InterpCurve3D(0, TrackData.trackWaypoints[tTrackWaypoint].alpha, true) + TrackData.trackPath.transform.position;
			
		
			// A temporary object pointed 0.035 further along the path gives the track's local
			// right vector at the waypoint, and it is destroyed again within the same call.
			GameObject tTargetPositionObject = new GameObject();
			tTargetPositionObject.transform.position = pTargetPosition; 
			
			tTargetPositionObject.transform.LookAt(TrackData.trackPath.InterpCurve3D(0, TrackData.trackWaypoints[tTrackWaypoint].alpha + 0.035f, true) + TrackData.trackPath.transform.position);
			
			// Usable width is both half-widths scaled by the AI border factor; the target starts
			// at the left usable edge and moves right by the lane fraction, e.g. widths 4 and 4,
			// border 0.5, lane 0.5: 2 left, then 2 right, back to the centre.
			float tWidthDelta = (TrackData.trackWaypoints[tTrackWaypoint].leftWidth * TrackData.trackAIBorder) + (TrackData.trackWaypoints[tTrackWaypoint].rightWidth * TrackData.trackAIBorder);
			 
			tWidthDelta *= pPathOffsetPercentage;
			
			pTargetPosition -= tTargetPositionObject.transform.right * (TrackData.trackWaypoints[tTrackWaypoint].leftWidth * TrackData.trackAIBorder);
			pTargetPosition += tTargetPositionObject.transform.right * tWidthDelta;
			
			DestroyImmediate(tTargetPositionObject);
		}
		
		
		Debug.DrawLine(transform.position, pTargetPosition, Color.red);
		
		Vector3 tTargetDirection = pTargetPosition - transform.position;
		
		// The cross product's y sign tells which side the target lies on; the value is scaled,
		// then clamped to ±1 and tripled below, so steering stays within ±3.
		float dir = -(Vector3.Cross(tTargetDirection, transform.forward).y * 0.1f);
		
		CalculateSpeed();
		
		Vector3 nTargetDirection = TrackData.trackPath.InterpCurve3D(0, TrackData.trackWaypoints[tTrackWaypoint].alpha + 0.1f, true) + TrackData.trackPath.transform.position - transform.position;
		
		float nTargetAngle = Vector3.Angle(transform.forward, nTargetDirection.normalized);
		
		inputHorAxis = Mathf.Clamp(dir, -1f, 1f) * 3;
		
		inputVerAxis = pAISpeed;
		
		// After the first crate is picked up, the kart gets another item every 1.5 seconds.
		if(pGotFirstPickupCrate)
		{
			pItemPickupCheatTime += Time.deltaTime;
		}
		
		if(pItemPickupCheatTime > 1.5f)
		{
			pItemPickupCheatTime = 0;
			
			hitPickupItem();
		}
		
		// Items are used only after the delay set by UseItems has run out.
		if(pItemUseDelay > 0)
			pItemUseDelay -= Time.deltaTime;
		else
			UseItems();
	}
	
	void CalculateSpeed(){		
		// Outside racing, or with hammer or tank equipped, throttle stays at 1 and the handicap is
		// left unchanged.
		if(controllerState != ControllerState.RACING || pHammerEquiped || pTankEquiped)
		{
			pAISpeed = 1;
			return;
		}
		
		float tDeltaPosition;
		
		float tTrackLength = TrackData.trackLength;
		
		
		// In split screen the reference is whichever of players 1 and 2 has the lower race
		// position number, meaning the one further ahead.
		if(GameData.splitScreen)
		{
			int tLeadingPlayerID = 0;
			
			if(GameData.playerData[1].playerControllerRacePosition < GameData.playerData[2].playerControllerRacePosition)
			{
				tLeadingPlayerID = 1;
			}
			else
			{
				tLeadingPlayerID = 2;
			}
			
			tDeltaPosition = ((trackProgression * tTrackLength) + (laps * tTrackLength)) - ((GameData.playerData[tLeadingPlayerID].playerControllerTrackProgression * tTrackLength) + (GameData.playerData[tLeadingPlayerID].playerControllerLaps * tTrackLength));
		}
		else
		{
			tDeltaPosition = ((trackProgression * tTrackLength) + (laps * tTrackLength)) - ((GameData.playerData[0].playerControllerTrackProgression * tTrackLength) + (GameData.playerData[0].playerControllerLaps * tTrackLength));
		}
		
		// More than 10 units behind or more than 5 ahead gives full throttle and a handicap from
		// the gap, e.g. 30 behind: clamp(-12) gives 12, less max(4, 3×2) in third place, leaving
		// 6.
		if(tDeltaPosition <= -10 || tDeltaPosition > 5)
		{
			pAISpeed = 3;
			
			
			pRubberbandHandicap = -Mathf.Clamp(tDeltaPosition * 0.4f, -25, 10);
			
			pRubberbandHandicap -= Mathf.Max(4, racePosition * 2);
		}
		else
		{
			// Close to the player, throttle drops to 1.5 and the base handicap is a fixed 10.
			pAISpeed = 1.5f;
			
			pRubberbandHandicap = 10;
			
			pRubberbandHandicap -= Mathf.Max(4, racePosition * 2);
		}
	}
	
	void UseItems(){
		if(controllerState != ControllerState.RACING) return;
		
		if(items.Count > 0){
			// Most items then wait 4 to 8 seconds before the next use; the balloon shortens this
			// to 0.5 to 1 second.
			pItemUseDelay = 4 + Random.Range(0f, 4f);
			
			switch(items[0])
			{
				case "Balloon" :
					pItemUseDelay = 0.5f + Random.Range(0f, 0.5f);
					equipItemBalloon();
					break;
					
				case "Block" :
					
					equipItemBlock();
					
					break;
					
				case "Hammer" :
					equipItemHammer();					
					break;
					
				case "Homing" :
					// A kart in first place skips the homing item, but it is still used up below.
					if(racePosition <= 1) break;
					equipItemHoming();
					break;
					
				case "Rocket" :
					
					foreach(KartScript tKartScript in TrackData.kartList)
					{
						// Rocket targets must be another kart that is not hit and has no tank,
						// ahead in progress plus laps, and within 35 units; the aim point is 2
						// units ahead of that kart.
						if(tKartScript.controller.controllerName != controllerName &&
						   !tKartScript.controller.pGotHit &&
						   !tKartScript.controller.pTankEquiped &&
						   (tKartScript.controller.trackProgression + tKartScript.controller.laps) > (trackProgression + laps + 0.00001f) &&
						   Vector3.Distance(tKartScript.controller.transform.position, transform.position) < 35)
						{
							Vector3 tTargetDirection = tKartScript.controller.transform.position + (tKartScript.controller.transform.forward * 2) - transform.position;
						
							float tAngleToTarget = Vector3.Angle(transform.forward, tTargetDirection.normalized);
							
							// Fires one rocket at the first kart aimed at within 4 degrees; otherwise
							// steers toward the target and returns without using the item.
							if(tAngleToTarget < 4)
							{
								equipItemRocket();
								break;
							}
							else
							{
								Vector3 tTargetDirection2 = tKartScript.controller.transform.position + (tKartScript.controller.transform.forward * 2) - transform.position;
							
								float dir = -(Vector3.Cross(tTargetDirection2, transform.forward).y * 0.6f);
								
								inputHorAxis = Mathf.Clamp(dir, -2f, 2f);
								
								return;
							}
						}
					}
					
					break;
					
				case "Tornado" :
					equipItemTornado();
					break;
					
				case "Tank" :					
					equipItemTank();					
					break;
					
				case "Turbo" :					
					equipItemTurbo();
					break;
			}
			
			// Item names and their counts are parallel lists, so both entries are removed together
			// once the count reaches zero.
			itemsCount[0]--;
			
			if(itemsCount[0] == 0)
			{
				itemsCount.RemoveAt(0);
				
				items.RemoveAt(0);
			}
			
		}
	}
}
