/*
 * Straight-flying rocket that travels along its spawn direction at 150 units/s for up to 3
 * seconds, held down by a downward force and with its mesh aligned to the ground by a raycast,
 * trailed by a particle effect. It explodes when its time runs out, when it touches an invisible
 * wall, or within 2 units of another kart or any block, and every explosion also hits karts within
 * 8 units. On destruction the helper cube is removed and the trail lingers for 2 seconds.
 */
using UnityEngine;

public class ItemRocket : MonoBehaviour {

	private GameObject pRoot;
	private GameObject pRocket;
	
	private Rigidbody pRigidBody;
	
	/// <summary>
	/// At 150 units/s over a 3 s lifetime the rocket covers at most about 450 units.
	/// </summary>
	private float pSpeed = 150.0f;
	private float pLifetime = 3.0f;
	private float pGravity = 40.0f;
	
	
	/// <summary>
	/// Hidden helper cube created with the component, used only to work out the ground-aligned
	/// rotation; destroyed with the rocket.
	/// </summary>
	private GameObject pHelper = GameObject.CreatePrimitive(PrimitiveType.Cube);
	private GameObject pRocketTrail;
	
	public string            originController = "NotSet";
	
	
	public void Initialize(Vector3 aSpawnPosition, Vector3 aDirection, string anOriginController)
	{
		pRoot = this.transform.gameObject;
		pRocket = pRoot.transform.FindChild("ItemRocket").gameObject;
		
		this.transform.position = aSpawnPosition;
		this.transform.forward = aDirection;
		
		
		pRoot.AddComponent<Rigidbody>();
		pRigidBody = this.gameObject.rigidbody;
		
		pRigidBody.interpolation = RigidbodyInterpolation.Interpolate;
		pRigidBody.freezeRotation = true;
		pRigidBody.useGravity = false;
		
		pHelper.collider.enabled = false;
		pHelper.renderer.enabled = false;
		pHelper.transform.parent = GameObject.Find("KartAlignHelpers").transform;
		
		++ItemManager.itemRocketCount;
		
		originController = anOriginController;
		transform.gameObject.layer = 13;
		
		transform.name = "ItemRocket" + ItemManager.itemRocketCount;
		
		pRocketTrail = Loader.LoadGameObject("Shared", "Effects/RocketTrail_PS");
		pRocketTrail.particleSystem.enableEmission = false;
		pRocketTrail.transform.position = this.transform.position;
	}
	
	private void Update()
	{
		pLifetime -= Time.deltaTime;
		
		// Velocity, vertical part included, is replaced every frame by forward times pSpeed.
		rigidbody.velocity = transform.forward * pSpeed;
		
		rigidbody.AddForce(new Vector3(0, -pGravity * rigidbody.mass, 0));
		
		GroundAlignment();
		
		pRocketTrail.transform.position = this.transform.position;
		// Emission stays off from creation until the first Update has placed the trail at the
		// rocket.
		pRocketTrail.particleSystem.enableEmission = true;
		
		if(pLifetime < 0)
		{
			SpawnExplosion();
			
			GameObject.DestroyImmediate(this.gameObject);
			GameObject.Destroy(pRocketTrail, 2);
			return;
		}
		
		// Karts are tested before blocks, and only the first match in either list is handled
		// before the rocket is gone.
		foreach(KartScript kart in TrackData.kartList)
		{
			if(kart.controller.controllerName != originController && kart.controller.controllerState != KartController.ControllerState.EQUIPTANK && Vector3.Distance(kart.controller.transform.position, transform.position) < 2)
			{
				if(!kart.controller.isFinished && originController == GameData.playerData[0].playerControllerName && !kart.controller.pTankEquiped && !kart.controller.pGotHit)
				{
					Scripts.medalsManager.UpdateMedal((int) Achievements.Medals.LAST_ATTACK, 1);
				}
				
				// SpawnExplosion then runs AreaDamage, and this kart lies inside its 8-unit
				// radius, so hitItemRocket is called on it a second time.
				kart.controller.hitItemRocket();
				
				SpawnExplosion();
				
				GameObject.DestroyImmediate(this.gameObject);
				GameObject.Destroy(pRocketTrail, 2);
				
				return;
			}
		}
		
		foreach(ItemBlock block in TrackData.blockList)
		{
			if(Vector3.Distance(block.transform.position, transform.position) < 2)
			{
				block.HitRocket();
				
				SpawnExplosion();
			
				GameObject.DestroyImmediate(this.gameObject);
				GameObject.Destroy(pRocketTrail, 2);
				
				return;
			}
		}
	}

	void OnDestroy()
	{
		GameObject.Destroy(pHelper);
	}

	void OnCollisionStay(Collision collision)
	{
		foreach (ContactPoint contact in collision.contacts)
		{
			if(contact.otherCollider.name.Contains("InvisibleWall"))
			{
				// A negative lifetime makes the next Update explode and remove the rocket.
				pLifetime = -1;
				
			}
		}
	}
	
	void GroundAlignment()
	{
		Ray ray = new Ray();
		ray.origin = this.transform.position + Vector3.up;
		ray.direction = Vector3.down;
		RaycastHit hit;
		// The probe reaches 20 units below a point one unit above the rocket; with no hit the mesh
		// keeps its last rotation.
		if(Physics.Raycast(ray, out hit, 20.0f, 4096))
		{
			Debug.DrawLine(ray.origin, hit.point);
			
			pHelper.transform.position = pRocket.transform.position;
			Vector3 surfaceForward = Vector3.Cross(-transform.right, hit.normal);
  			pHelper.transform.LookAt(pRocket.transform.position + surfaceForward, hit.normal);
			pHelper.transform.Rotate(-90, 0, 0);

			pRocket.transform.rotation = pHelper.transform.rotation;
		}
	}
	
	void SpawnExplosion()
	{
		// Area damage comes first, so every explosion path hits nearby karts.
		AreaDamage();
		
		GameObject rocketExplosion = Loader.LoadGameObject("Shared", "Effects/RocketExplosion_PS");
			rocketExplosion.transform.position = transform.position;
			rocketExplosion.transform.localRotation = Quaternion.identity;
			GameObject.Destroy(rocketExplosion, 1.5f);
		
			if(Scripts.levelScript.levelState != LevelScript.gameState.FINISHED)
			{
				Scripts.audioManager.PlaySFX3D("Effects/RocketExplosion" + Random.Range(1, 3), rocketExplosion);
			}
	}
	
	void AreaDamage()
	{
		foreach(KartScript kart in TrackData.kartList)
		{
			// Every kart other than the owner and not in tank state within 4*2 = 8 units is hit,
			// not just the nearest; blocks aren't affected here.
			if(kart.controller.controllerName != originController && kart.controller.controllerState != KartController.ControllerState.EQUIPTANK && Vector3.Distance(kart.controller.transform.position, transform.position) < 4*2)
			{
				if(!kart.controller.isFinished && originController == GameData.playerData[0].playerControllerName && !kart.controller.pTankEquiped && !kart.controller.pGotHit)
				{
					Scripts.medalsManager.UpdateMedal((int) Achievements.Medals.LAST_ATTACK, 1);
				}
				
				kart.controller.hitItemRocket();
			}
		}
	}
}
