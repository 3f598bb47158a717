/*
 * Runs the main menu's startup. Start restores normal time, hides every child except the
 * background and the small print, then starts a coroutine that reveals the menu in timed steps.
 * The coroutine hides the options panel until the end and shows either the one-player or the
 * two-player button. It then restarts the menu music, fades in from black, and plays three title
 * sounds at staggered delays. Finally it may show an interstitial and shows the branding items
 * before options return.
 */
using UnityEngine;
using System.Collections;

public class MenuPanel : MonoBehaviour  {
	
	public GameObject background;
	public GameObject brandingBadge;
	public GameObject brandingButton;
	
	public GameObject mainMenuBackgroundTexture;
	public GameObject menuButtons;
	public UITweener Go1Sprite;
	
	void Start () {	
		// Time scale is reset to 1 because the WaitForSeconds delays below use scaled time; a
		// scale left at 0 would stall the sequence.
		Time.timeScale=1;
		foreach (Transform child in transform) {
			child.gameObject.SetActive(false);
		}
		background.SetActive(true);
		transform.FindChild("SmallPrint").gameObject.SetActive(true);
		StartCoroutine(MenuPanelSequence());
	}
	
	IEnumerator MenuPanelSequence() {
		
		Scripts.interfaceScript.optionsPanel.SetActive(false);
		Debug.Log("MenuPanelSequence started!");
		
		mainMenuBackgroundTexture.SetActive(true);
		menuButtons.SetActive(true);
		
		if(GameData.enableTwoPlayerButton) {
			menuButtons.transform.FindChild("SinglePlayer").gameObject.SetActive(false);
			menuButtons.transform.FindChild("MultiPlayer").gameObject.SetActive(true);
		}
		else {
			menuButtons.transform.FindChild("SinglePlayer").gameObject.SetActive(true);
			menuButtons.transform.FindChild("MultiPlayer").gameObject.SetActive(false);
		}
		
		Scripts.audioManager.StopAllMusic();
		Scripts.audioManager.PlayMusic("MenuMusic", Data.Shared["Misc"].d["MusicVolume"].f, -1);
		
		transform.FindChild("Logo").gameObject.SetActive(true);
		// From the logo on, the waits add up to 5.55 seconds (1.0 + 1.25 + 1.5 + 0.5 + 1.3), plus
		// one frame, before options reappear.
		yield return new WaitForSeconds(1.0f);
		
		GenericFunctionsScript.Fade("FromBlackToMenu");
		yield return 0;
		
		background.SetActive(false);
		yield return new WaitForSeconds(1.25f);
		
		PlayTitleScreen();
		
		yield return new WaitForSeconds(1.5f);
		PlayTitleGKG();

		yield return new WaitForSeconds(0.5f);
		PlayTitleUltra();
		
		// The interstitial appears only off PC and only when the play count exceeds one, so a
		// first launch shows none.
		if(Data.platform != "PC" && GameData.numPlays>1) {
			ChartBoostScript.ShowInterstitial("StartUp");		
		}
		
		brandingBadge.SetActive(Data.branding == "Norronor");
		brandingButton.SetActive(true);
		yield return new WaitForSeconds(1.3f);
		
		Scripts.interfaceScript.optionsPanel.SetActive(true);
		Debug.Log("MenuPanelSequence started!");
		
	}
	
	private void PlayTitleGKG() {
		Scripts.audioManager.PlaySFX("Interface/TitleGKG");
	}
	
	private void PlayTitleScreen() {
		Scripts.audioManager.PlaySFX("Interface/TitleScreen");
	}

	private void PlayTitleUltra() {
		Scripts.audioManager.PlaySFX("Interface/TitleUltra");
	}
}
