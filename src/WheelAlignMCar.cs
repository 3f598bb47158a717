/*
 * Each frame places a visual wheel on the ground under its WheelCollider, turns it for steering
 * and spin, and spawns a slip prefab where the tyre slides. Does nothing while paused or during
 * the intro.
 */
using UnityEngine;

public class WheelAlignMCar : MonoBehaviour {
	
    public WheelCollider CorrespondingCollider;
    public GameObject SlipPrefab;
    public float RotationValue;
	public AudioSource tSkid;
 
    void Update()
	{
		if (Data.pause) return;
		if (Scripts.levelScript.levelState == LevelScript.gameState.INTRO) return;
		
        RaycastHit hit;
        Vector3 ColliderCenterPoint = CorrespondingCollider.transform.TransformPoint( CorrespondingCollider.center );
 
         // The cast reaches suspension plus radius. On a hit the wheel centre sits one radius
         // above the ground; otherwise the wheel hangs at full suspension travel.
         if ( Physics.Raycast( ColliderCenterPoint, -CorrespondingCollider.transform.up, out hit, CorrespondingCollider.suspensionDistance + CorrespondingCollider.radius ) ) {
             transform.position = hit.point + (CorrespondingCollider.transform.up * CorrespondingCollider.radius);
         }
         else {
             transform.position = ColliderCenterPoint - (CorrespondingCollider.transform.up * CorrespondingCollider.suspensionDistance);
         }
		
		// The steer angle is tripled for the visual wheel only; the collider keeps its own angle.
		transform.rotation = CorrespondingCollider.transform.rotation * Quaternion.Euler( RotationValue, CorrespondingCollider.steerAngle * 3.0f, 0 );
        // rpm times 6 gives degrees per second; at 100 rpm and 60 frames a second each Update adds
        // 100 * 6 * 0.016 = 9.6 degrees.
        RotationValue += CorrespondingCollider.rpm * (360/60) * Time.deltaTime;
 
        WheelHit CorrespondingGroundHit;
        // When the wheel is off the ground the hit keeps zero slips, so nothing spawns.
        CorrespondingCollider.GetGroundHit( out CorrespondingGroundHit );
 
        // A slip beyond 2.5 either way spawns a new instance every frame for as long as it lasts.
        if ( (Mathf.Abs(CorrespondingGroundHit.forwardSlip)) > 2.5 || (Mathf.Abs(CorrespondingGroundHit.sidewaysSlip)) > 2.5) 
		{
            if (SlipPrefab)
			{
				Instantiate( SlipPrefab, CorrespondingGroundHit.point, Quaternion.identity );
			}
        }
    }
}
