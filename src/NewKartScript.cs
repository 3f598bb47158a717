/*
 * Drives a kart rigidbody with its own gravity, acceleration and steering that act only while
 * grounded, and a jump that stays locked until the kart touches a collider named Street.
 * Initialize must run first: it adds a controller component chosen by name, sets up the rigidbody
 * and collider, and finds the Kart child. FixedUpdate acts only in the RACE state and reads the
 * controller's axes. It clears the grounded flag at the end of each physics step, and
 * OnCollisionStay raises it again on contact.
 */
using UnityEngine;

[RequireComponent(typeof(Rigidbody))]
[RequireComponent(typeof(CapsuleCollider))]
public class NewKartScript : MonoBehaviour
{

    public KartController controller;
    GameObject pKart;

    private float pEnginePower;
    private Rigidbody pRigidBody;
    private CapsuleCollider pCollider;
    private bool pIsGrounded;
    private Vector3 pSteeringAngle;

    private float pTargetSpeed = 40.0f;

    private float pJumpHeight = 2.0f;

    private float pGravity = 40.0f;

    private float pMaxVelocityChange = 10.0f;
    private Vector3 pVelocity = new Vector3();
    private bool pCanJump = true;
    

    /// <summary>
    /// aController must complete the name of a component type derived from KartController; for
    /// example "Player" adds KartPlayer. Any other name leaves the cast null, and the Initialize
    /// call on it throws.
    /// </summary>
    public void Initialize(string aControllerName, string aController)
    {
		(gameObject.AddComponent("Kart" + aController) as KartController).Initialize(aControllerName);
        controller = gameObject.GetComponent("Kart" + aController) as KartController;
        
        gameObject.AddComponent<Rigidbody>();
        pRigidBody = gameObject.GetComponent<Rigidbody>();
        pCollider = gameObject.GetComponent<CapsuleCollider>();
        pCollider.height = 0.2f;
        pRigidBody.interpolation = RigidbodyInterpolation.Interpolate;
        // Rotation is frozen so that contacts can't tip the kart; only transform.Rotate and the
        // wall push below turn it.
        pRigidBody.freezeRotation = true;
        // Built-in gravity is off because FixedUpdate applies its own stronger gravity force every
        // step.
        pRigidBody.useGravity = false;

        pKart = transform.FindChild("Kart").gameObject;
    }

    void FixedUpdate()
    {
        if (Scripts.levelScript.levelState != LevelScript.gameState.RACE) return;
        

        if(pIsGrounded)
        {
            // Only axis values beyond 0.5 either way change the power. Power moves by up to one
            // unit per second and is clamped to -0.3..1. With full input and a 0.02 fixed step,
            // power gains 0.02 per step and reaches 1 after 50 steps.
            if(Mathf.Abs(controller.inputVerAxis) > 0.5f)
            {
                pEnginePower += controller.inputVerAxis * Time.deltaTime * 1.0f;
                pEnginePower = Mathf.Min(1.0f, pEnginePower);
                pEnginePower = Mathf.Max(-0.3f, pEnginePower);
            }
            else
            {
                // With no input, power decays by 0.25 per second toward zero. A negative power
                // jumps straight to zero because of the Max.
                pEnginePower -= Time.deltaTime * 0.25f;
                pEnginePower = Mathf.Max(0.0f, pEnginePower);
            }

            Vector3 lTargetVelocity = new Vector3(0.0f, 0.0f, pEnginePower);

            lTargetVelocity = transform.TransformDirection(lTargetVelocity);
            // Power scales the kart's local forward by the 40 target speed, so a power of 0.5 aims
            // for 20 units per second.
            lTargetVelocity *= pTargetSpeed;

            // The horizontal axis is applied as degrees of yaw per fixed step, so full input at a
            // 0.02 step turns 50 degrees per second.
            pSteeringAngle = new Vector3(0.0f, controller.inputHorAxis, 0.0f);

            var lVelocity = rigidbody.velocity;
            var lVelocityDifference = lTargetVelocity - lVelocity;

            // This limits each step's horizontal change to 10 units per second on each axis. The
            // vertical part is zeroed so that the engine never alters climb or fall, which are
            // left to gravity and the jump. VelocityChange ignores mass.
            lVelocityDifference.x = Mathf.Clamp(lVelocityDifference.x, -pMaxVelocityChange, pMaxVelocityChange);
            lVelocityDifference.z = Mathf.Clamp(lVelocityDifference.z, -pMaxVelocityChange, pMaxVelocityChange);
            lVelocityDifference.y = 0;

            rigidbody.AddForce(lVelocityDifference, ForceMode.VelocityChange);

            transform.Rotate(pSteeringAngle);

            // The jump reads the Jump button directly, not the controller. It keeps horizontal
            // speed, and it stays locked until a Street contact unlocks it.
            if (pCanJump && Input.GetButton("Jump"))
            {
                rigidbody.velocity = new Vector3(lVelocity.x, CalculateJumpVerticalSpeed(), lVelocity.z);
                pCanJump = false;
            }
        }

        // The force is scaled by mass, so the resulting acceleration is 40 for any kart mass. It
        // is applied whether or not the kart is grounded.
        rigidbody.AddForce(new Vector3(0, -pGravity * rigidbody.mass, 0));

        // OnCollisionStay sets it again after this step while the kart still touches something.
        pIsGrounded = false;
    }

    void OnCollisionEnter(Collision collision)
    {
    }

    void OnCollisionStay(Collision collision)
    {
        // Any contact counts as ground, walls included.
        pIsGrounded = true;

        foreach (var contact in collision.contacts)
        {
            if (contact.otherCollider.name.Contains("InvisibleWall"))
            {
                Debug.DrawRay(contact.point, contact.normal, Color.white, 5.0f);

                // Push us away from the Wall
                Vector3 c = transform.forward;

                // The sign of the wall normal against the kart's right picks which cross product
                // to subtract. Each wall contact then tilts forward by 0.05 of a vector lying
                // along the wall, and assigning transform.forward re-orients the kart.
                if (Vector3.Dot(contact.normal.normalized, transform.right.normalized) > 0.0f)
                    transform.forward -= Vector3.Cross(Vector3.up, contact.normal) * 0.05f;
                else
                    transform.forward -= Vector3.Cross(contact.normal, Vector3.up) * 0.05f;
            }
            if(contact.otherCollider.name.Contains("Street"))
            {
                pCanJump = true;
            }
        }
    }

    float CalculateJumpVerticalSpeed()
    {
        // Uses v = sqrt(2gh) with the custom gravity: sqrt(2 * 2 * 40) is about 12.65 units per
        // second, which peaks at the 2-unit jump height.
        return Mathf.Sqrt(2.0f * pJumpHeight * pGravity);
    }
}
