/*
 * Survives scene loads and cleans up OVRMessenger whenever it is disabled.
 */
using UnityEngine;

public sealed class MessengerHelper : MonoBehaviour {
	
	void Awake() {
		DontDestroyOnLoad(gameObject);
	}
	
	public void OnDisable() {
		OVRMessenger.Cleanup();
	}
}
