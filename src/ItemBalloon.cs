/*
 * Lobbed water balloon: Initialize lifts it one unit above the spawn point, launches it and gives
 * its mesh a random tumble, then each Update adds custom gravity and probes the ground below. On
 * landing it is replaced by a short-lived puddle and a splash sound; if it drops below y = -100 it
 * is simply removed.
 */
using UnityEngine;

public class ItemBalloon : MonoBehaviour {
	
	private GameObject pRoot;
	private GameObject pBalloon;
	
	private Rigidbody pRigidBody;
	
	private float pSpeed = 40.0f;
	private float pGravity = 20.0f;
	
	private float pDistanceToGround = -1.0f;
	
	public string         originController = "NotSet";
	
	public void Initialize(Vector3 aSpawnPosition, Vector3 aDirection, string anOriginController)
	{
		pRoot = this.transform.gameObject;
		pBalloon = pRoot.transform.FindChild("ItemBalloon").gameObject;
		
		pBalloon.transform.localRotation = Quaternion.Euler(new Vector3(Random.Range(0.0f, 360f), Random.Range(0.0f, 360f), Random.Range(0.0f, 360f)));
		
		this.transform.position = aSpawnPosition + Vector3.up;
		this.transform.forward = aDirection;
		
		pRoot.AddComponent<Rigidbody>();
		pRigidBody = this.gameObject.rigidbody;
		
		pRigidBody.interpolation = RigidbodyInterpolation.Interpolate;
		pRigidBody.freezeRotation = true;
		pRigidBody.useGravity = false;
		
		// VelocityChange ignores mass, so the body at once moves 17 units/s up and 40 units/s
		// along its forward axis; pSpeed feeds only the forward part.
		pRigidBody.AddRelativeForce(new Vector3(0, 17, pSpeed), ForceMode.VelocityChange);
		++ItemManager.itemBalloonCount;
		
		originController = anOriginController;
		transform.gameObject.layer = 13;
		
		transform.name = "ItemBalloon" + ItemManager.itemBalloonCount;
	}
	
	private void Update() {
		pBalloon.transform.Rotate(10f, 10f, 10f);
		
		// Built-in gravity is off; a force scaled by mass gives a steady 20 units/s² downward
		// whatever the mass.
		rigidbody.AddForce(new Vector3(0, -pGravity * rigidbody.mass, 0));
		
		
		Ray ray = new Ray();
		ray.origin = this.transform.position;
		ray.direction = Vector3.down;
		RaycastHit hit;
		
		if(Physics.Raycast(ray, out hit, 20.0f, 4096))
		{
			pDistanceToGround = Vector3.Distance(ray.origin, hit.point);
		}
		
		// pDistanceToGround keeps its last value when the ray misses, and a missed hit has point
		// zero, so this check stops a stale distance from placing a puddle at the world origin.
		if(pDistanceToGround != -1.0f && pDistanceToGround < 0.5f && hit.point != Vector3.zero)
		{
			GameObject puddle = Loader.LoadGameObject("Shared", "Items/ItemBalloonPuddle_Prefab");
			puddle.layer = 14;
			puddle.AddComponent<MeshCollider>();
			// The 0.003 offset along the normal lifts the puddle just off the surface it faces.
			puddle.transform.position = hit.point + (hit.normal * 0.003f);
			puddle.transform.forward = hit.normal;
			
			if(Scripts.levelScript.levelState != LevelScript.gameState.FINISHED)
			{
				// Random.Range with ints excludes the maximum, so one of three splash clips, 1 to
				// 3, is picked.
				Scripts.audioManager.PlaySFX3D("Effects/WaterSplash" + Random.Range(1, 4), puddle);
			}

			GameObject.Destroy(puddle, 5.0f);
			
			GameObject.DestroyImmediate(this.gameObject);
			
			return;
		}
		
		if(transform.position.y < -100)
		{
			GameObject.DestroyImmediate(this.gameObject);
			return;
		}
	}
}
