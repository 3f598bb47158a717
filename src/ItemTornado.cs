/*
 * Timed tornado hazard: for 10 seconds it spins its child mesh and, each frame, calls
 * hitItemTornado on every kart within 3 units that isn't in tank state.
 */
using UnityEngine;

public class ItemTornado : MonoBehaviour {
	
	private GameObject pRoot;
	private GameObject pTornado;
	
	private float pLifetime = 10.0f;
	
	public string         originController = "NotSet";
	
	public void Initialize(Vector3 aSpawnPosition, string anOriginController)
	{
		pRoot = this.transform.gameObject;
		pTornado = pRoot.transform.FindChild("ItemTornado").gameObject;
		
		this.transform.position = aSpawnPosition;
		++ItemManager.itemTornadoCount;
		originController = anOriginController;
		
		this.transform.name = "ItemTornado" + ItemManager.itemTornadoCount;
	}
	
	private void Update()
	{
		pLifetime -= Time.deltaTime;
		
		pTornado.transform.Rotate(0, 0, 10);
		
		if(pLifetime < 0)
		{
			GameObject.DestroyImmediate(this.gameObject);
			return;
		}
		
		foreach(KartScript kart in TrackData.kartList)
		{
			// originController isn't compared, so the kart that spawned it is affected as well.
			if(kart.controller.controllerState != KartController.ControllerState.EQUIPTANK && Vector3.Distance(kart.controller.transform.position, transform.position) < 3)
			{
				kart.controller.hitItemTornado();
			}
		}
	}	
}
