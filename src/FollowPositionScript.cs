/*
 * Keeps this object at a fixed offset from another object; Initialize must run before the first
 * LateUpdate, which reads the object it sets.
 */
using UnityEngine;

public class FollowPositionScript : MonoBehaviour
{
	GameObject pFollowObject = null;
	Vector3 pRelativePosition = Vector3.zero;
	
	
	// Use this for initialization
	public void Initialize (GameObject aFollowObject, Vector3 aRelativePosition)
	{
		pFollowObject = aFollowObject;
		pRelativePosition = aRelativePosition;
	}
	
	void LateUpdate ()
	{
		transform.position = pFollowObject.transform.position + pRelativePosition;
	}
}
