using UnityEngine;

/// <summary>
/// On PC the keyboard drives what the touch controls drive: the Horizontal and Vertical axes move
/// the joystick, the Drift axis is the jump and drift button, the Use axis the item button, and
/// Escape pauses.
/// </summary>
public class InputManager {
	
	private LevelScript pLockedLevel = null;
	private bool pLocked = false;
	private float pLastDrift = 0f;
	private float pLastUse = 0f;
	
	public void UpdateInput () {
		// A lock holds until the next race, which has a level script of its own.
		if (pLocked && pLockedLevel == Scripts.levelScript) return;
		pLocked = false;
		
		if (Data.platform != "PC") return;
		
		if (GameData.easyJoystick != null) {
			GameData.easyJoystick.JoystickTouch = new Vector2(Input.GetAxis("Horizontal"), Input.GetAxis("Vertical"));
		}
		
		// Only changes are passed on, so the on-screen buttons still work between key presses.
		float tDrift = Input.GetAxis("Drift");
		if (tDrift != pLastDrift) {
			GameData.touchPrimaryFire = tDrift > 0f ? 1f : 0f;
			pLastDrift = tDrift;
		}
		
		float tUse = Input.GetAxis("Use");
		if (tUse != pLastUse) {
			GameData.touchSecondaryFire = tUse > 0f ? 1f : 0f;
			pLastUse = tUse;
		}
		
		if (Input.GetKeyDown(KeyCode.Escape) && Data.pausingAllowed && !Data.pause) {
			GameData.DeactivateEasyJoystick();
			Scripts.levelScript.PauseGame();
		}
	}
	
	public void LockAllInput () {
		pLocked = true;
		pLockedLevel = Scripts.levelScript;
		
		if (GameData.easyJoystick != null) {
			GameData.easyJoystick.JoystickTouch = Vector2.zero;
		}
		GameData.touchForward = 0f;
		GameData.touchPrimaryFire = 0f;
		GameData.touchSecondaryFire = 0f;
	}
}
