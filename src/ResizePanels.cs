/*
 * Scales the listed UI panels uniformly by a factor chosen from screen width. It checks every
 * frame and recomputes only when the width or height differs from the cached values.
 */
using UnityEngine;

public class ResizePanels : MonoBehaviour {
	
	public Resolution currentScreenResolution;
	public int screenWidth;
	public int screenHeight;
	public float panelSize;
	public UIPanel[] resizePanels;
	
	void Start () {
		UpdateInterfaceSize ();
	}
	
	void Update() {
		if(screenWidth != Screen.width || screenHeight != Screen.height) {
			UpdateInterfaceSize ();	
		}
	}
	
	public void UpdateInterfaceSize() {	
		screenWidth = Screen.width;
		screenHeight = Screen.height;
		currentScreenResolution = Screen.currentResolution;
		
	 	Debug.Log("Update interface size. Current width is : " + screenWidth);
		
		// Media
		if(screenWidth < 640) SetPanelSize(0.25f);
		if(screenWidth >= 640 && screenWidth <= 854) SetPanelSize(0.35f);
		
		// Media Plus
		if(screenWidth > 854 && screenWidth <= 960) SetPanelSize(0.4f);
		
		// HD Small
		if(screenWidth > 960 && screenWidth <= 1024 && screenHeight <= 600) SetPanelSize(0.50f);
		if(screenWidth > 960 && screenWidth <= 1024 && screenHeight > 600) SetPanelSize(0.50f);
		
		// Universal phone resolution
		if(screenWidth > 1024 && screenWidth <= 1136) SetPanelSize(0.50f);
		if(screenWidth > 1136 && screenWidth <= 1280 && screenHeight <= 720) SetPanelSize(0.50f);
		if(screenWidth > 1136 && screenWidth <= 1280 && screenHeight > 720) SetPanelSize(0.50f);
				
		// HD
		if(screenWidth > 1280 && screenWidth <= 1600) SetPanelSize(0.75f);
		if(screenWidth > 1600 && screenWidth <= 1920) SetPanelSize(0.75f);
		
		// Full HD 2K
		if(screenWidth > 1920 && screenWidth <= 2048) SetPanelSize(1.0f);
		// Full HD 4K
		if(screenWidth > 2048) SetPanelSize(1.0f);
	}
	
	public void SetPanelSize(float size) {
		
		Debug.Log("SetPanelSize called with size: " + size);
		panelSize = size;
		
		float panelModifier = 1.0f;
		
		// Both switch cases yield 1.0, so each panel's local scale is the size on all three axes;
		// a size of 0.75 gives (0.75, 0.75, 0.75).
		for(int i = 0, c = resizePanels.Length; i < c; i++) {
			
			UIPanel tmpPanel = resizePanels[i];
			
			switch(tmpPanel.gameObject.name) {
			case "OptionsPanel":
				panelModifier = 1.0f;
				break;
			default:
				panelModifier = 1.0f;
				break;
			}
			
			Vector3 tmpScale = new Vector3(size*panelModifier, size*panelModifier, size*panelModifier);
			tmpPanel.gameObject.transform.localScale = tmpScale;
		}
	}
}
