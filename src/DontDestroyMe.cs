/*
 * Marks this GameObject in Awake so it survives later scene loads.
 */
using UnityEngine;

public class DontDestroyMe : MonoBehaviour {
	
	void Awake()
	{
		DontDestroyOnLoad(gameObject);
	}
}
