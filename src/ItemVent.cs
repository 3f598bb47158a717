/*
 * Permanent vent hazard placed at a spawn position; each frame it spins its mesh and calls
 * hitItemTornado on every kart within 3 units not in tank state, with no lifetime and no owner.
 */
using UnityEngine;

public class ItemVent : MonoBehaviour {
	
	private GameObject pRoot;
	private GameObject pVent;
	
	public void Initialize(Vector3 aSpawnPosition)
	{
		pRoot = this.transform.gameObject;
		pVent = pRoot.transform.FindChild("Vent").gameObject;
		
		this.transform.position = aSpawnPosition;
		// Draws its name number from ItemManager's tornado counter.
		++ItemManager.itemTornadoCount;
		
		this.transform.name = "Vent" + ItemManager.itemTornadoCount;
	}
	
	private void Update()
	{
		pVent.transform.Rotate(0, 0, 10);
		
		foreach(KartScript kart in TrackData.kartList)
		{
			if(kart.controller.controllerState != KartController.ControllerState.EQUIPTANK && Vector3.Distance(kart.controller.transform.position, transform.position) < 3)
			{
				kart.controller.hitItemTornado();
			}
		}
	}	
}
