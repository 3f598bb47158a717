/*
 * Spinning hammer attached to a kart for a set time: Initialize parents it at the kart's origin
 * and starts a looping sound, and Update spins the head, checks the lifetime, then tests karts and
 * after them blocks against a hit point on the head. Hits don't consume it; it stays until its
 * lifetime runs out.
 */
using UnityEngine;

public class ItemHammer : MonoBehaviour {
	
	private float pYAngle;
	private float pLifetime;
	private float pHitRadius = 1.65f;
	private GameObject pParent;
	
	private GameObject pRoot;
	private GameObject pHammer;
	private GameObject pHitDummy;
	
	public string         originController = "NotSet";
	
	public void Initialize(GameObject aParent, float aLifeTime, string anOriginController)
	{
		
		pRoot = this.transform.gameObject;
		pHammer = pRoot.transform.FindChild("ItemHammer").gameObject;
		pHitDummy = pHammer.transform.FindChild("ItemHammerHit_Dummy").gameObject;
		
		pParent = aParent;
		
		pRoot.transform.parent = pParent.transform;
		pRoot.transform.localPosition = Vector3.zero;
		pRoot.transform.localRotation = Quaternion.Euler(90, 0, 0);
		
		originController = anOriginController;
		transform.gameObject.layer = 13;
		
		this.transform.name = "ItemHammer";
		
		
		
		if(Scripts.levelScript.levelState != LevelScript.gameState.FINISHED)
		{
			Scripts.audioManager.PlaySFX3D("Effects/Hammer", this.transform.gameObject, "Loop");
		}
		
		
		pLifetime = aLifeTime;
	}
	
	private void Update()
	{
		pLifetime -= Time.deltaTime;
		
		// 900 degrees per second, about two and a half turns each second.
		pYAngle += 900.0f * Time.deltaTime;
		pHammer.transform.localRotation = Quaternion.Euler(new Vector3(-90, pYAngle, 0));
		
		if(pLifetime < 0)
		{
			GameObject.DestroyImmediate(this.gameObject);
			return;
		}
		
		// Only the first qualifying kart is hit per frame, and the return also skips the block
		// check that frame; the owner and karts in tank state are ignored.
		foreach(KartScript kart in TrackData.kartList)
		{
			if(kart.controller.controllerName != originController && kart.controller.controllerState != KartController.ControllerState.EQUIPTANK && Vector3.Distance(kart.controller.transform.position, pHitDummy.transform.position) < pHitRadius)
			{
				// The medal counts only when player 0's hammer hits an unfinished kart that has no
				// tank and isn't already hit.
				if(!kart.controller.isFinished && originController == GameData.playerData[0].playerControllerName && !kart.controller.pTankEquiped && !kart.controller.pGotHit)
				{
					Scripts.medalsManager.UpdateMedal((int) Achievements.Medals.LAST_ATTACK, 1);
				}
				kart.controller.hitItemHammer();
				return;
			}
		}
		
		foreach(ItemBlock block in TrackData.blockList)
		{
			if(Vector3.Distance(block.transform.position, pHitDummy.transform.position) < pHitRadius)
			{
				block.HitRocket();
				return;
			}
		}
	}	
}
