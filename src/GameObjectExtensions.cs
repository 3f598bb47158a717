/*
 * Walks a transform hierarchy depth first, setting every descendant's active state or an object's
 * layer together with all beneath it.
 */
using UnityEngine;

public static class GameObjectExtensions {
	
	/// <summary>
	/// Every descendant of the object, not the object itself.
	/// </summary>
	public static void SetChildrenActiveRecursively (GameObject aParent, bool anActive) {
		foreach (Transform tChild in aParent.transform) {
			// Each child is set only after its own descendants.
			SetChildrenActiveRecursively(tChild.gameObject, anActive);
			tChild.gameObject.SetActive(anActive);
		}
	}
	
	public static void SetLayerRecursively (this GameObject aParent, int aLayer) {
		aParent.layer = aLayer;
		foreach (Transform tChild in aParent.transform) {
			tChild.gameObject.SetLayerRecursively(aLayer);
		}
	}
}
