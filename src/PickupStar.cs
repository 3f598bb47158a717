/*
 * Runs one collectable star: Initialize finds its parts, and Update spins it each frame and
 * removes it when a human kart comes within 2.5 units. AI karts never collect stars.
 */
using UnityEngine;

public class PickupStar : MonoBehaviour {
	float pReactivateTime;
	Vector3 pRootPosition = Vector3.zero;
	Vector3 pShadowPosition = Vector3.zero;
	
	GameObject pRoot;
	GameObject pStar;
	GameObject pShadow;
	
	public void Initialize () {
		pRoot 	= gameObject;
		pStar 	= pRoot.transform.FindChild("PickupStar").gameObject;
		pShadow = pRoot.transform.FindChild("PickupStarShadow").gameObject;
		
		pRootPosition = pStar.transform.position;
		
		RaycastHit hit;
		Ray ray = new Ray(pRoot.transform.position + Vector3.up, Vector3.down);
		
		if(Physics.Raycast(ray, out hit, 20, 4096))
		{
			pShadowPosition = hit.point + new Vector3(0, 0.1f, 0);	
			pShadow.transform.forward = hit.normal;
			pShadow.transform.localRotation = Quaternion.Euler(-90, 0, 0);
		}
	}
	
	void Update () {
		if(Data.pause) return;
	
		pStar.SetActive(true);
		pStar.transform.Rotate(0,0,2);
		
		pShadow.SetActive(false);
		
		foreach(KartScript tKartScript in TrackData.kartList) 
		{							
			if(!tKartScript.controller.isAIController && Vector3.Distance(tKartScript.controller.transform.position, transform.position) < 2.5f)
			{
				// Stars touched after the level is finished still disappear but add nothing to the
				// count.
				if(Scripts.levelScript.levelState != LevelScript.gameState.FINISHED)
				{			
					PickupsManager.starsCollected++;
					Scripts.audioManager.PlaySFX("Interface/Star");
				}
				
				// The effect is not parented, so it outlives the star destroyed just below.
				GameObject PS = Loader.LoadGameObject("Shared", "Effects/PickupStar_PS");
				PS.transform.position = pRoot.transform.position;
				PS.transform.localRotation = Quaternion.identity;
				Destroy(PS, 1);
				
				DestroyImmediate(gameObject);
				// Returns at once because this object no longer exists.
				return;
			}
		}
	}
}
