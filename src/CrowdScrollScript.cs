/*
 * Steps the main texture's vertical offset through four quarter steps, advancing one step each
 * time accumulated frame time exceeds scrollSpeed.
 */
using UnityEngine;

public class CrowdScrollScript : MonoBehaviour {
	
	
	public float tTime = 0;
	public float scrollSpeed = 0.25f;
	public int tIndex = 1;
	
	// Update is called once per frame
	void Update () {
		tTime += Time.deltaTime;
		if(tTime > scrollSpeed)
		{
			tIndex++;
			tTime = 0;
			if(tIndex > 4)
			{
				tIndex = 1;	
			}
		}
		
		// tIndex runs 1 to 4, giving offsets 0.25, 0.5, 0.75 and 1.0.
		float tOffset = tIndex * 0.25f;
		renderer.material.SetTextureOffset("_MainTex", new Vector2(0,tOffset));
		
		
		
	}
}
