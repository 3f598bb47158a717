using UnityEngine;

/// <summary>
/// Applies the player's settings.
/// </summary>
public static class Options {
	
	/// <summary>
	/// High detail hides the karts' shadow planes; low detail shows them.
	/// </summary>
	public static void SetVisuals () {
		Debug.Log("High details: " + Data.highDetails);
		TrackManager.ToggleKartShadowPlanes();
	}
	
	public static void ToggleFullScreen () {
		Screen.fullScreen = !Screen.fullScreen;
		Debug.Log("Full screen: " + Screen.fullScreen);
	}
}
