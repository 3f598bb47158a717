using UnityEngine;

/// <summary>
/// Scrolls the texture of its renderer by ScrollVector each second.
/// </summary>
public class TextureScrollScript : MonoBehaviour {
	
	public Vector2 ScrollVector = new Vector2(0f, 1f);
	
	void Update () {
		if (renderer == null) return;
		
		renderer.material.mainTextureOffset = renderer.material.mainTextureOffset + ScrollVector * Time.deltaTime;
	}
}
