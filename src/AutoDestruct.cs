/*
 * Destroys its game object after time seconds, treating zero as two.
 */
using UnityEngine;

public class AutoDestruct : MonoBehaviour {
	public float time;
	
	void Awake() {
	}
	
	void Start() {
		if (time == 0.0f)
			time = 2.0f;
		Destroy (this.gameObject, time);
	}
}
