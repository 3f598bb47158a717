/*
 * Each frame, the sound button's sprite follows the global mute flag, and on any platform but PC
 * the fullscreen, quality and leaderboard buttons are hidden.
 */
using UnityEngine;

public class OptionsPanel : MonoBehaviour {
	
	public UISprite AchievementsButton;
	public UISprite AudioToggleButton;
	public UISprite FullscreenToggleButton;	
	public UISprite HelpButton;
	public UISprite LeaderboardsButton;
	public UISprite QualityToggleButton;

	void Update() {
		
		if(Data.muteAllSound) {
			AudioToggleButton.spriteName = "SoundOffBtn";
		}
		else {
			AudioToggleButton.spriteName = "SoundOnBtn";
		}
		
		if(Data.platform != "PC") {
			FullscreenToggleButton.gameObject.SetActive(false);
			QualityToggleButton.gameObject.SetActive(false);
			LeaderboardsButton.gameObject.SetActive(false);
		}
	}
}
