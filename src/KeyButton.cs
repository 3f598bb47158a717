using UnityEngine;

/// <summary>
/// A keyboard key that clicks the button it sits on, as NGUI delivers a click.
/// </summary>
public class KeyButton : MonoBehaviour {
	
	public KeyCode key = KeyCode.None;
	
	void Update () {
		if (key != KeyCode.None && Input.GetKeyDown(key)) {
			gameObject.SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
			gameObject.SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
			gameObject.SendMessage("OnClick", null, SendMessageOptions.DontRequireReceiver);
		}
	}
}
