/*
 * Static spawn entry points for items, plus per-type counters. Each spawn method loads a prefab
 * from "Shared" through Loader, adds the matching item component and calls its Initialize, which
 * increments the counter and uses it to name the object. Initialize resets all four counters to
 * zero.
 */
using UnityEngine;

public class ItemManager 
{
	/// <summary>
	/// Shared by ItemRocket and ItemHoming, so their names draw from one sequence; itemTornadoCount
	/// is likewise also advanced by ItemVent.
	/// </summary>
	public static int itemRocketCount = 0;
	public static int itemBalloonCount;
	public static int itemBlockCount;
	public static int itemTornadoCount;
	
	public static void Initialize()
	{
		itemRocketCount = 0;
		itemBalloonCount = 0;
		itemBlockCount = 0;
		itemTornadoCount = 0;
	}
	
	public static void spawnItemRocket(Vector3 aSpawnPosition, Vector3 aDirection, string anOriginController)
	{
		GameObject prefab = Loader.LoadGameObject("Shared", "Items/ItemRocket_Prefab");
		prefab.AddComponent<ItemRocket>().Initialize(aSpawnPosition, aDirection, anOriginController);
	}
	
	public static void spawnItemBalloon(Vector3 aSpawnPosition, Vector3 aDirection, string anOriginController)
	{
		GameObject prefab = Loader.LoadGameObject("Shared", "Items/ItemBalloon_Prefab");
		prefab.AddComponent<ItemBalloon>().Initialize(aSpawnPosition, aDirection, anOriginController);
	}
	
	public static void spawnItemHammer(GameObject aParent, float aLifeTime,  string anOriginController)
	{
		GameObject prefab = Loader.LoadGameObject("Shared", "Items/ItemHammer_Prefab");
		prefab.AddComponent<ItemHammer>().Initialize(aParent, aLifeTime, anOriginController);
	}

	public static void spawnItemBlock(Vector3 aSpawnPosition,  string anOriginController)
	{
		GameObject prefab = Loader.LoadGameObject("Shared", "Items/ItemBlock_Prefab");
		prefab.AddComponent<ItemBlock>();
		prefab.GetComponent<ItemBlock>().Initialize(aSpawnPosition, anOriginController);
	}
	
	public static void spawnItemHoming(Vector3 aSpawnPosition, Vector3 aDirection, string anOriginController)
	{
		GameObject prefab = Loader.LoadGameObject("Shared", "Items/ItemHoming_Prefab");
		// The bomb starts one unit above the given position.
		prefab.AddComponent<ItemHoming>().Initialize(aSpawnPosition + Vector3.up, aDirection, anOriginController);
	}
	
	public static void spawnItemTornado(Vector3 aSpawnPosition,  string anOriginController)
	{
		GameObject prefab = Loader.LoadGameObject("Shared", "Items/ItemTornado_Prefab");
		prefab.AddComponent<ItemTornado>().Initialize(aSpawnPosition, anOriginController);
	}
}
