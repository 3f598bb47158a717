// Stand-in for EasyTouch's EasyJoystick (the on-screen joystick for Unity), which no registry
// serves. There is no touch screen: the stick's value is the touch set on it (on PC the game's
// InputManager sets it from the keyboard), and nothing while the joystick is turned off.
using UnityEngine;

public class EasyJoystick : MonoBehaviour
{
	public bool enable = true;

	/// <summary>
	/// Where the stick is held, from -1 to 1 on each axis.
	/// </summary>
	public Vector2 JoystickTouch { get; set; }

	public Vector2 JoystickAxis { get { return enable ? JoystickTouch : Vector2.zero; } }
}
