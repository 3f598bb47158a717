/*
 * Droppable block obstacle that adds itself to TrackData.blockList, damps its motion and pulls
 * itself down each frame, and breaks into debris and a particle effect once its health reaches
 * zero. Karts wear it down by contact, while a tank-equipped kart or a HitRocket call makes it
 * break on the next Update.
 */
using UnityEngine;

public class ItemBlock : MonoBehaviour {
	
	private GameObject pRoot;
	private GameObject pBlock;
	
	private float pHealth = 100.0f;
	private float pGravity = 100.0f;
	private ItemBlock script;
	
	public float pSoundDelay = 0;
	
	public string         originController = "NotSet";
	
	public void Initialize(Vector3 aSpawnPosition, string anOriginController)
	{
		script = this;
		pRoot = this.transform.gameObject;
		pBlock = pRoot.transform.FindChild("ItemBlock").gameObject;
		
		this.transform.position = aSpawnPosition;
		++ItemManager.itemBlockCount;
		originController = anOriginController;
		
		this.transform.name = "ItemBlock" + ItemManager.itemBlockCount;
		
		TrackData.blockList.Add(script);
	}
	
	private void Update()
	{
		pSoundDelay -= Time.deltaTime;
		
		// Keeping 80% of the velocity each frame damps pushes quickly; the force adds 100 units/s²
		// of downward acceleration.
		rigidbody.velocity = rigidbody.velocity * 0.8f;
		rigidbody.AddForce(new Vector3(0, -pGravity * rigidbody.mass, 0));
		
		if(pHealth <= 0)
		{
			if(Scripts.levelScript.levelState != LevelScript.gameState.FINISHED)
			{
				Scripts.audioManager.PlaySFX3D("Effects/BlockCrumple", this.transform.gameObject);			
			}
		
			GameObject debris = Loader.LoadGameObject("Shared", "Items/ItemBlockDebris_Prefab");
			debris.transform.position = this.transform.position;
			debris.transform.up = this.transform.up;
			
			GameObject blockExplosion = Loader.LoadGameObject("Shared", "Effects/BlockExplosion_PS");
			blockExplosion.transform.position = transform.position;
			GameObject.Destroy(blockExplosion, 1);
			
		
			GameObject.Destroy(debris, 5.0f);
			
			// Taken out of the list before destruction so rockets and hammers looping over
			// blockList stop finding it.
			TrackData.blockList.Remove(script);
			GameObject.DestroyImmediate(this.gameObject);
		}
	}
	
	void OnCollisionStay(Collision collision)
	{
		foreach (ContactPoint contact in collision.contacts)
		{
			if(contact.otherCollider.name.Contains("Kart"))
			{
				// Expects every collider whose name contains Kart to carry a KartController; a
				// non-tank contact costs 0.5 health per contact point per physics step, so 200
				// such contacts break the block.
				if(contact.otherCollider.gameObject.GetComponent<KartController>().pTankEquiped == true)
				{
					// Block has been hit by a tank and ded
					
					rigidbody.velocity = contact.otherCollider.rigidbody.velocity.normalized * this.rigidbody.mass;
									
					pHealth = -1;
				}
				else
				{
					contact.otherCollider.gameObject.GetComponent<KartController>().hitItemBlock();
					pHealth -= 0.5f;
				}
			}
		}
	}
	
		void OnCollisionEnter(Collision collision) 
	{
		foreach (ContactPoint contact in collision.contacts)
		{
			if(contact.otherCollider.name.Contains("Kart") && pSoundDelay <= 0)
			{
				if(Scripts.levelScript.levelState != LevelScript.gameState.FINISHED)
				{
					Scripts.audioManager.PlaySFX3D("Effects/BlockBounce", this.transform.gameObject);
				}
				
				// The bounce sound plays at most once every 0.4 s; the delay counts down in Update
				// and may go negative.
				pSoundDelay = 0.4f;
			}
		}
	}
	public void HitRocket()
	{
		// 200 is more than the starting 100 and health only ever falls, so one call always drives
		// it to zero or below and the block breaks on its next Update.
		pHealth -= 200;
	}
	
}
