/*
 * Builds the level's pickups: Initialize resets the star count and, for each scene object whose
 * name contains the item or star marker, spawns the matching prefab on the ground below it.
 */
using UnityEngine;

public class PickupsManager {
	public static int starsCollected = 0;

	public static void Initialize () {
		starsCollected = 0;
		
		// The object list is taken once, so prefabs spawned during the loop are not visited again.
		GameObject[] tObjects = Object.FindObjectsOfType(typeof(GameObject)) as GameObject[];
		
		foreach(GameObject tObject in tObjects)
		{
			if(tObject.name.Contains("PickupItem"))
			{
				createPickupItem(tObject.transform.position, tObject.name);
			}
			
			// A name holding both markers spawns both pickups.
			if(tObject.name.Contains("PickupStar"))
			{
				createPickupStar(tObject.transform.position, tObject.name);
			}
		}
	}
	
	public static void CalculateTotalStars () {
		// Each call adds the race's count again, so it should run once per race.
		GameData.stars += starsCollected;
	}
	
	static void createPickupStar(Vector3 aPosition, string aName)
	{
		RaycastHit hit;
		Ray ray = new Ray(aPosition, Vector3.down);
		
		// No ground within 20 units means no pickup is created at this marker.
		if(Physics.Raycast(ray, out hit, 20, 4096))
		{
			GameObject tObject = Loader.LoadGameObject("Shared", "Pickups/PickupStar_Prefab");
			tObject.transform.position = hit.point;
			tObject.name = aName;
			tObject.AddComponent<PickupStar>().Initialize();
		}
	}
	
	static void createPickupItem(Vector3 aPosition, string aName)
	{
		RaycastHit hit;
		Ray ray = new Ray(aPosition, Vector3.down);
		
		if(Physics.Raycast(ray, out hit, 20, 4096))
		{			
			GameObject tObject = Loader.LoadGameObject("Shared", "Pickups/PickupItem_Prefab");
					tObject.transform.position = hit.point;
			tObject.name = aName;
			tObject.AddComponent<PickupItem>().Initialize();
		}
	}
}
