using UnityEngine;

/// <summary>
/// Slows its rigidbody's sliding while it touches something, so pushed props come to rest.
/// </summary>
public class ApplyFriction : MonoBehaviour {
	
	public float friction = 2f;
	
	private bool pTouching;
	
	void OnCollisionStay (Collision aCollision) {
		pTouching = true;
	}
	
	void OnCollisionExit (Collision aCollision) {
		pTouching = false;
	}
	
	void FixedUpdate () {
		if (!pTouching || rigidbody == null) return;
		
		float tKeep = Mathf.Max(0f, 1f - friction * Time.deltaTime);
		rigidbody.velocity = new Vector3(rigidbody.velocity.x * tKeep, rigidbody.velocity.y, rigidbody.velocity.z * tKeep);
	}
}
