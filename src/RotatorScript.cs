using UnityEngine;

public class RotatorScript : MonoBehaviour
{
	public Vector3 RotationVector;

    // Update is called once per frame
	void Update()
	{
        // No rotation while paused
        if (Data.pause)
            return;

		// Rotation is applied per frame, not per second, so speed follows frame rate.
		transform.Rotate(RotationVector);
    }
}
