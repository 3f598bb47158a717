// Stand-in for the Oculus Rift Unity integration (OVR), which is not here: there is no headset.
// The camera rig keeps the transform it follows; the messenger has nothing to clean.
using UnityEngine;

public class OVRCameraController : MonoBehaviour
{
	public Transform FollowOrientation;
}

public static class OVRMessenger
{
	public static void Cleanup() { }
}
