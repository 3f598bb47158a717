using UnityEngine;

/// MouseLook rotates the transform based on the mouse delta.
/// Minimum and Maximum values can be used to constrain the possible rotation
 
/// To make an FPS style character:
/// - Create a capsule.
/// - Add a rigid body to the capsule
/// - Add the MouseLook script to the capsule.
///   -> Set the mouse look to use LookX. (You want to only turn character but not tilt it)
/// - Add FPSInputController script to the capsule
///   -> A CharacterMotor and a CharacterController component will be automatically added.
 
/// - Create a camera. Make the camera a child of the capsule. Reset it's transform.
/// - Add a MouseLook script to the camera.
///   -> Set the mouse look to use LookY. (You want the camera to tilt up and down like a head. The character already turns.)
[AddComponentMenu("Camera-Control/Mouse Look")]
public class MouseLook : MonoBehaviour {
 
  public enum RotationAxes { MouseXAndY = 0, MouseX = 1, MouseY = 2 }
  public RotationAxes axes = RotationAxes.MouseXAndY;
  /// <summary>
  /// Pitch is kept here rather than read back from the transform, because Euler angles read back as
  /// 0 to 360 and would defeat the clamp.
  /// </summary>
  public float rotationY = 0F;
 
  public float sensitivityX = 15F;
  public float sensitivityY = 15F;
 
  public float minimumX = -360F;
  public float maximumX = 360F;
 
  public float minimumY = -60F;
  public float maximumY = 60F;
 

 
  /// <summary>
  /// Look runs in LateUpdate, after Update has moved things this frame. Turn speed for both axes
  /// comes from GameData.sensitivity.
  /// </summary>
  void LateUpdate () {
	

    if (axes == RotationAxes.MouseXAndY) {
      float rotationX = transform.localEulerAngles.y + Input.GetAxis("Mouse X") * GameData.sensitivity;
		
      if(GameData.invertMouse)
	    {
	        rotationY -= Input.GetAxis("Mouse Y") * GameData.sensitivity;
		}
	    else
	    {
	        rotationY += Input.GetAxis("Mouse Y") * GameData.sensitivity;
	    }			
	   
      // With the default limits, pitch stays within -60 to 60 degrees.
      rotationY = Mathf.Clamp (rotationY, minimumY, maximumY);
	  
	  // Pitch is negated so that a positive stored pitch tilts the view up. invertMouse flips
	  // which mouse direction raises it.
	  transform.localEulerAngles = new Vector3(-rotationY, rotationX, 0);
    }
    else if (axes == RotationAxes.MouseX) {
      // This mode turns the transform about its local Z axis by the mouse X delta.
      transform.Rotate(0,0, Input.GetAxis("Mouse X") * GameData.sensitivity);	  
    }
    else {      
		if(GameData.invertMouse)
	    {
	        rotationY -= Input.GetAxis("Mouse Y") * GameData.sensitivity;
		}
	    else
	    {
	        rotationY += Input.GetAxis("Mouse Y") * GameData.sensitivity;
	    }			
	   
      rotationY = Mathf.Clamp (rotationY, minimumY, maximumY);
	  
	  transform.localEulerAngles = new Vector3(-rotationY, transform.localEulerAngles.y, 0);
    }
  }
  
  public void SetYRotation(float anAngle)
  {
	rotationY = anAngle;	     
	transform.localEulerAngles = new Vector3(-rotationY, transform.localEulerAngles.y, 0);
  }
 
  /// <summary>
  /// Physics will not rotate a body that this script turns.
  /// </summary>
  void Start () {
    // Make the rigid body not change rotation
    if (rigidbody)
      rigidbody.freezeRotation = true;
  }
}
