using UnityEngine;

/// <summary>
/// The first scene's script, on the "StartUp" object, which is kept across scenes: it sets the
/// game up and goes on to the Loading scene.
/// </summary>
public class StartUpScript : MonoBehaviour {
	
	void Awake () {
		DontDestroyOnLoad(gameObject);
		
		Scripts.Init();
		GameData.Init();
		UserData.Load();
		
		GameObject tAudio = new GameObject("GameAudio");
		DontDestroyOnLoad(tAudio);
		Scripts.audioManager = tAudio.AddComponent<GlobalAudio>();
	}
	
	void Start () {
		GameData.Start();
	}
	
	void OnApplicationPause (bool aPaused) {
		GameData.OnApplicationPause(aPaused);
	}
}
