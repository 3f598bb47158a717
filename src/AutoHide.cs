/*
 * Each time the object is enabled, waits time seconds (zero means two) and then deactivates it.
 */
using UnityEngine;
using System.Collections;

public class AutoHide : MonoBehaviour {
	public float time;
	
	void Start() {
	}
	
	void OnEnable() {
		if (time == 0.0f)
			time = 2.0f;
		StartCoroutine(Wait());
	}
	
	IEnumerator Wait() {
		yield return new WaitForSeconds(time);
		
		this.gameObject.SetActive(false);
	}
}
