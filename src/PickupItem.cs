/*
 * Runs one item box: after Initialize records its parts and rest height, Update spins and bobs it
 * and gives an item to any kart within reach. A pickup hides the box for half a second, then it
 * returns.
 */
using UnityEngine;

public class PickupItem : MonoBehaviour {
	float pReactivateTime;
	Vector3 pRootPosition = Vector3.zero;
	Vector3 pShadowPosition = Vector3.zero;
	
	GameObject pRoot;
	GameObject pItem;
	GameObject pShadow;
	
	/// <summary>
	/// Random phase so neighbouring boxes do not bob in step; drawn in Initialize, since Unity
	/// disallows Random in field initializers.
	/// </summary>
	float pSinOffset;
	
	public void Initialize () {
		pSinOffset = Random.Range (0.0f, 360.0f);
		pRoot 	= gameObject;
		pItem 	= pRoot.transform.FindChild("PickupItem").gameObject;
		pShadow = pRoot.transform.FindChild("PickupItemShadow").gameObject;
		
		pRootPosition = pItem.transform.position;
		
		RaycastHit hit;
		Ray ray = new Ray(pRoot.transform.position + Vector3.up, Vector3.down);
		
		// Casts down against the given layer mask up to 20 units, and lays the shadow on the
		// surface hit.
		if(Physics.Raycast(ray, out hit, 20, 4096))
		{
			pShadowPosition = hit.point + new Vector3(0, 0.1f, 0);	
			pShadow.transform.forward = hit.normal;
			pShadow.transform.localRotation = Quaternion.Euler(-90, 0, 0);
		}
	}
	
	void Update () {
		if(Data.pause) return;
		
		// While the box is hidden, only the countdown runs.
		if(pReactivateTime > 0)
		{
			pReactivateTime -= Time.deltaTime;	
		}
		else 
		{
			pItem.SetActive(true);
			pItem.transform.Rotate(0,0,2);
			// Bobs 0.5 above and below its rest position.
			pItem.transform.position = pRootPosition + new Vector3(0, Mathf.Sin((Time.time * 4) + pSinOffset) * 0.5f,0);
			
			pShadow.SetActive(false);
			
			foreach(KartScript tKartScript in TrackData.kartList) 
			{				
				float maxPickupDistance = 2;
				// Human karts pick up from farther away than AI karts, 3.75 against 2 units.
				if(!tKartScript.controller.isAIController) maxPickupDistance = 3.75f;
			
				// The loop goes on after a pickup, so several karts inside the radius in one frame
				// each receive an item.
				if(Vector3.Distance(tKartScript.controller.transform.position, transform.position) < maxPickupDistance)
				{					
					tKartScript.controller.hitPickupItem();
					pReactivateTime = 0.5f;
					pItem.SetActive(false);
					pShadow.SetActive(false);
					
					if(!tKartScript.controller.isAIController && Scripts.levelScript.levelState != LevelScript.gameState.FINISHED)
						Scripts.audioManager.PlaySFX3D("Interface/Item", gameObject);
					
					GameObject PS = Loader.LoadGameObject("Shared", "Effects/PickupItem_PS");
					PS.transform.position = pRoot.transform.position;
					// The effect is parented to the box, so it follows the box and is removed with
					// it.
					PS.transform.parent = transform;
					PS.transform.localRotation = Quaternion.identity;
					Destroy(PS, 1);
				}
			}
		}
	}
}
