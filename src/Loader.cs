using UnityEngine;

/// <summary>
/// Loads the game's assets from a bundle, which is a folder of Resources: prefabs come back as live
/// copies in the scene.
/// </summary>
public static class Loader {
	
	public static GameObject LoadGameObject (string aBundle, string aPath) {
		GameObject tPrefab = Resources.Load(aBundle + "/" + aPath, typeof(GameObject)) as GameObject;
		if (tPrefab == null) {
			Debug.LogWarning("Loader: no prefab " + aBundle + "/" + aPath);
			return null;
		}
		return Object.Instantiate(tPrefab) as GameObject;
	}
	
	public static Material LoadMaterial (string aBundle, string aPath) {
		return Resources.Load(aBundle + "/" + aPath, typeof(Material)) as Material;
	}
	
	public static Texture LoadTexture (string aBundle, string aPath) {
		return Resources.Load(aBundle + "/" + aPath, typeof(Texture)) as Texture;
	}
}
