/*
 * Applies a configured local position and scale, plus a size for sprites, whenever the branding or
 * platform filter matches, or always when both filters are empty. The check reruns in Awake, Start
 * and every Update.
 */
using UnityEngine;

public class Retransform : MonoBehaviour {
	
	public string branding;
	public string platform;
	
	public Vector3 newPosition;
	public Vector3 newScale;
	
	public bool useFullScreenDimension;
	public Vector2 newDimensions;
	
	void Awake() {
		CheckTransform();
	}
	
	void Start () {
		CheckTransform();
	}

	void Update () {
		CheckTransform();
	}
	
	private void CheckTransform() {
		
		if(branding == string.Empty && platform == string.Empty) {
			ChangeTransform();
		}
		else {
			// Filters match by substring, so a platform filter "PC,Mobile" matches "PC". If both
			// filters match, the transform is applied twice with the same result.
			if(branding != string.Empty && branding.Contains(Data.branding)) {
				ChangeTransform();
			}	
			if(platform != string.Empty && platform.Contains(Data.platform)) {
				ChangeTransform();
			}
		}
	}
	
	private void ChangeTransform() {
		gameObject.transform.localPosition = newPosition;
		gameObject.transform.localScale = newScale;
		
		if(transform.GetComponent<UISprite>() != null) {
			if(useFullScreenDimension) {
				
				// With the full-screen option set, the sprite is sized to the current screen in
				// pixels each time.
				newDimensions.x = Screen.width;
				newDimensions.y = Screen.height;
			}
			transform.GetComponent<UISprite>().SetDimensions((int)newDimensions.x, (int)newDimensions.y);
		}
	}
}
