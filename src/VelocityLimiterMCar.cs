/*
 * Caps a rigidbody's speed every physics step, with the limit blended from maxVelocity to
 * maxNitroVelocity by GameData.nitroPercentage. Awake caches the rigidbody and squares the limits,
 * so the test compares squared magnitudes without a square root.
 */
using UnityEngine;


public class VelocityLimiterMCar : MonoBehaviour
{
    private float originalDrag;
    private Rigidbody rb;

    private float sqrDragStartVelocity;
    private float sqrDragVelocityRange;
    private float sqrMaxVelocity;
	private float sqrMaxNitroVelocity;

    public float dragStartVelocity = 20f;
    public float dragMaxVelocity = 1000f;
    public float maxVelocity = 30f;
	public float maxNitroVelocity = 35f;
    public float maxDrag = 10f;
	
	void Awake ()
	{
		originalDrag = rigidbody.drag;
		rb = rigidbody;
		Initialize(dragStartVelocity, dragMaxVelocity, maxVelocity, maxDrag);
	}
	
	void Initialize(float dragStartVelocity, float dragMaxVelocity, float maxVelocity, float maxDrag)
    {
        this.dragStartVelocity = dragStartVelocity;
        this.dragMaxVelocity = dragMaxVelocity;
        this.maxVelocity = maxVelocity;
		this.maxNitroVelocity = maxNitroVelocity;
        this.maxDrag = maxDrag;

        sqrDragStartVelocity = dragStartVelocity * dragStartVelocity;
        sqrDragVelocityRange = dragMaxVelocity * dragMaxVelocity - sqrDragStartVelocity;
        sqrMaxVelocity = maxVelocity * maxVelocity;
		sqrMaxNitroVelocity = maxNitroVelocity * maxNitroVelocity;
    }
	
	
	void FixedUpdate ()
    {
        Vector3 v = rb.velocity;
        float sqrMag = v.sqrMagnitude;
		// Lerping the squares gives the threshold: with nitro 0.5 it is (900 + 1225) / 2 = 1062.5,
		// about 32.6 units per second. Mathf.Lerp clamps the percentage to 0..1.
		float interpMaxVel = Mathf.Lerp(sqrMaxVelocity, sqrMaxNitroVelocity, GameData.nitroPercentage);
        if (sqrMag > interpMaxVel)
        {
			// The capped speed is lerped linearly, giving 32.5 at nitro 0.5. Normalizing keeps the
			// direction of travel.
			float maxSpeed = Mathf.Lerp(maxVelocity, maxNitroVelocity, GameData.nitroPercentage);
            rb.velocity = v.normalized * maxSpeed;
        }
    }
}
