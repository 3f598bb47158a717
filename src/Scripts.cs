/*
 * Static slots give any code access to shared manager and script instances. Init creates only the
 * InputManager, and the other slots stay empty until something assigns them.
 */
using UnityEngine;

public class Scripts {
	
	static public MenuScript menuScript = null;
	static public LevelScript levelScript;
	static public InterfaceScript interfaceScript;
	static public InputManager inputManager;
	static public GlobalAudio audioManager;
	static public MedalsBaseManager medalsManager;
	static public PoolManager poolManager;
	static public InterfacePanel interfacePanel;
	static public TrackManager trackManager;
	
	public static void Init(){
		inputManager = new InputManager();
	}

}
