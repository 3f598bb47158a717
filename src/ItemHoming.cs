/*
 * Homing bomb that follows the track spline toward the last-listed qualifying kart ahead within 40
 * units, riding the ground at a fixed speed. Each Update refreshes the target from the spline,
 * turns toward it, realigns the visible mesh and shadow to the surface below, and applies gravity
 * only while airborne. It explodes after 30 seconds or on coming within 2 units of another kart
 * that isn't already hit or tank-equipped; invisible walls steer it along their surface.
 */
using UnityEngine;

public class ItemHoming : MonoBehaviour {
	
	private GameObject pRoot;
	private GameObject pBomb;
	private GameObject pShadow;
	
	private Rigidbody pRigidBody;
	
	private float pSpeed = 60.0f;
	private float pLifetime = 30.0f;
	private float pGravity = 40.0f;
	
	private bool pIsGrounded = true;
	
	public float      trackProgression;
	/// <summary>
	/// pSplineKnot and pSplineTangent hold FindNearestPointWorld's ref results alongside
	/// trackProgression.
	/// </summary>
	internal Vector3 pSplineTangent = Vector3.zero;
	internal int      pSplineKnot;
	
	/// <summary>
	/// The field initializer creates this cube along with the component. It is hidden, collider
	/// off, only serves to work out the ground-aligned rotation, and goes with the bomb.
	/// </summary>
	private GameObject pHelper = GameObject.CreatePrimitive(PrimitiveType.Cube);
	
	public string            originController = "NotSet";
	internal Vector3                      pTargetPosition;
	
	public void Initialize(Vector3 aSpawnPosition, Vector3 aDirection, string anOriginController)
	{
		pRoot = this.transform.gameObject;
		pBomb = pRoot.transform.FindChild("ItemHoming").gameObject;
		pShadow = pRoot.transform.FindChild("ItemHomingShadow").gameObject;
		
		this.transform.position = aSpawnPosition;
		this.transform.forward = aDirection;
		
		
		pRoot.AddComponent<Rigidbody>();
		pRigidBody = this.gameObject.rigidbody;
		
		pRigidBody.interpolation = RigidbodyInterpolation.Interpolate;
		pRigidBody.freezeRotation = true;
		pRigidBody.useGravity = false;
		// Because gravity is applied as force times mass, the 2000 mass still gives a 40 units/s²
		// drop.
		pRigidBody.mass = 2000.0f;
		
		pHelper.collider.enabled = false;
		pHelper.renderer.enabled = false;
		pHelper.transform.parent = GameObject.Find("KartAlignHelpers").transform;
		
		++ItemManager.itemRocketCount;
		
		originController = anOriginController;
		transform.gameObject.layer = 13;
		
		transform.name = "ItemHoming" + ItemManager.itemRocketCount;
		
		
		if(Scripts.levelScript.levelState != LevelScript.gameState.FINISHED)
		{
			Scripts.audioManager.PlaySFX3D("Effects/HomingFire", this.transform.gameObject, "Loop");
		}
		
	}
	
	private void Update()
	{
		pLifetime -= Time.deltaTime;
		
		UpdateTrackProgression();
		
		
		Vector3 dif = pTargetPosition - transform.position;
		// Turn rate follows the target's sideways offset: forward (0,0,1) and dif (10,0,10) give
		// cross.y = -10 and a rotation of +16 degrees this frame, toward the target on the right;
		// the amount is per frame, not per second.
		float rotationSpeed = -(Vector3.Cross(dif, transform.forward).y * 0.2f) * 8;
		
		Debug.DrawLine(transform.position, pTargetPosition, Color.green);
		
		
		GroundAlignment();
		
		// Horizontal velocity is reset to 60 units/s along forward every frame while the vertical
		// part is kept, so gravity still builds up.
		rigidbody.velocity = transform.forward * pSpeed + 
			new Vector3(0, rigidbody.velocity.y, 0);
		
		transform.Rotate(new Vector3(0, rotationSpeed, 0));
		
		if(!pIsGrounded)
		{
			rigidbody.AddForce(new Vector3(0, -pGravity * rigidbody.mass, 0));
		}
		
		if(pLifetime < 0)
		{
			SpawnExplosion();
			
			GameObject.DestroyImmediate(this.gameObject);
			return;
		}
		
		// Only the first qualifying kart is hit, and the bomb is destroyed right away.
		foreach(KartScript kart in TrackData.kartList)
		{
			if(kart.controller.controllerName != originController && !kart.controller.pGotHit && !kart.controller.pTankEquiped && Vector3.Distance(kart.controller.transform.position, transform.position) < 2)
			{
				kart.controller.hitItemRocket();
				SpawnExplosion();
				GameObject.DestroyImmediate(this.gameObject);
				
				return;
			}
		}
	}

	void OnDestroy()
	{
		// Runs after DestroyImmediate too, so the helper cube leaves with the bomb whichever path
		// removes it.
		GameObject.Destroy(pHelper);
	}

	void OnCollisionStay(Collision collision)
	{
		foreach (ContactPoint contact in collision.contacts)
		{
			if(contact.otherCollider.name.Contains("InvisibleWall"))
			{
				// The subtracted vector runs horizontally along the wall; its sign depends on
				// which side of the bomb the wall normal faces, nudging the heading by 0.05 per
				// contact per physics step.
				if(Vector3.Dot(contact.normal.normalized, transform.right.normalized) > 0)
				{
					transform.forward -= Vector3.Cross(Vector3.up, contact.normal) * 0.05f;
				}
				else
				{
					transform.forward -= Vector3.Cross(contact.normal, Vector3.up) * 0.05f;
				}
			}
		}
	}
	
	void UpdateTrackProgression()
	{
		if(TrackData.trackPath == null)
		{
			Debug.LogWarning("Warning! Early out at UpdateTrackProgression, no track path found!");
			return;
		}
		TrackData.trackPath.FindNearestPointWorld(transform.position, 10, ref pSplineKnot, ref pSplineTangent, ref trackProgression);
		
		// The default target is the track point 0.025 further along in spline progression, shifted
		// by the path's world position.
		pTargetPosition = TrackData.trackPath.InterpCurve3D(0, (trackProgression + 0.025f), true) + TrackData.trackPath.transform.position;
		
		
		foreach(KartScript kart in TrackData.kartList)
		{
			// Any other kart at or ahead of the bomb's progression and within 40 units replaces
			// the target; when several match, the last one in kartList wins.
			if(kart.controller.controllerName != originController && kart.controller.trackProgression > trackProgression - 0.00001f && Vector3.Distance(kart.controller.transform.position, transform.position) < 40)
			{
				pTargetPosition = kart.controller.transform.position;
			}
		}
	}
	
	void GroundAlignment()
	{
		Ray ray = new Ray();
		ray.origin = this.transform.position + Vector3.up;
		ray.direction = Vector3.down;
		RaycastHit hit;
		// The ray starts one unit above the body, so a hit farther than 1.1 means more than 0.1
		// units off the ground; on a miss pIsGrounded keeps its previous value.
		if(Physics.Raycast(ray, out hit, 200.0f, 4096))
		{
			Debug.DrawLine(ray.origin, hit.point);
			if(Vector3.Distance(hit.point, ray.origin) > 1 + 0.1f)
			{
				pIsGrounded = false;
			}
			else
			{
				pIsGrounded = true;
			}
			
			pHelper.transform.position = pBomb.transform.position;
			// The helper faces a direction in the surface plane perpendicular to the body's right
			// axis, with the hit normal as up, then is pitched -90 degrees about its local x
			// before its rotation is copied to the mesh and shadow.
			Vector3 surfaceForward = Vector3.Cross(-transform.right, hit.normal);
  			pHelper.transform.LookAt(pBomb.transform.position + surfaceForward, hit.normal);
			pHelper.transform.Rotate(-90, 0, 0);
			pBomb.transform.rotation = pHelper.transform.rotation;
			
			pShadow.transform.rotation = pHelper.transform.rotation;
		}
	}
	
	private void SpawnExplosion()
	{
			GameObject rocketExplosion = Loader.LoadGameObject("Shared", "Effects/RocketExplosion_PS");
			rocketExplosion.transform.position = transform.position;
			rocketExplosion.transform.localRotation = Quaternion.identity;
			GameObject.Destroy(rocketExplosion, 1.5f);
		
			if(Scripts.levelScript.levelState != LevelScript.gameState.FINISHED)
			{
				Scripts.audioManager.PlaySFX3D("Effects/RocketExplosion" + Random.Range(1, 3), rocketExplosion);
			}
	}
}
