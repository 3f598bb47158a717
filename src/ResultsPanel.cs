/*
 * Builds the race results screen. Awake points the header at the current track's localization key
 * and shows the submit button only for one branding value. Start picks a cup from player slot 0's
 * finishing place, creates eight hidden result rows from a template, shows the star count and runs
 * the unlock check. Every frame, Update hides the label arrays and lays out one row for each
 * finish-list entry, in enumeration order, marking human players and new records.
 */
using UnityEngine;
using System.Collections.Generic;

public class ResultsPanel : MonoBehaviour {
	
	public UILabel targetTime;
	public UILabel time;
	
	
	public GameObject newRecord;
	
	public GameObject unlockedWindowCenter;
	public UILabel unlockedWindowCenterLabel;
	public GameObject unlockedWindowRight;
    public GameObject unlockedWindowLeft;

    private bool carUnlocked = false;
    private bool trackUnlocked = false;

	private bool tNewRecord = false;
	private float tNewRecordTime = 0.0f;

	public GameObject CharacterResult;

	public UILabel Header;
	public UILabel HeaderShadow;
	public UILabel CollectedStars;
	
	public UISprite cup;
	public UISprite cupShadow;
	
	private string trackName;
	
	public GameObject submitButton;
	
	void Awake() {		
		Header.GetComponent<UILocalize>().key = Data.track;
		HeaderShadow.GetComponent<UILocalize>().key = Data.track;
		
		if(Data.branding == "Norronor") {
			submitButton.SetActive (true);
		} else {
			submitButton.SetActive(false);	
		}
	}
	
	/// <summary>
	/// Reads the unlock flags from the interface script. If both a car and a track were unlocked,
	/// it shows the left and right windows; if only one was, it shows the centre window with
	/// matching text. It then clears the flags here and on the interface script, so a later call
	/// finds nothing unlocked.
	/// </summary>
	public void UnlockCheck() {
		
        carUnlocked = Scripts.interfaceScript.carUnlocked;
        trackUnlocked = Scripts.interfaceScript.trackUnlocked;
		
		if(carUnlocked || trackUnlocked) {
            if(carUnlocked && trackUnlocked) {
				unlockedWindowLeft.SetActive(true);
				unlockedWindowRight.SetActive(true);
			} else {
				// With only one flag set, just one of these assignments runs, so the centre label
				// names that unlock.
				if(carUnlocked) {
					unlockedWindowCenterLabel.text = Localization.Get("NewCarUnlockedText");
				} 
				if(trackUnlocked) {
					unlockedWindowCenterLabel.text = Localization.Get("NewTrackUnlockedText");
				} 
                
				unlockedWindowCenter.SetActive(true);
			}
		} else {
            Debug.Log("Nothing unlocked, showing nothing");
		}
        
        carUnlocked = Scripts.interfaceScript.carUnlocked = false;
        trackUnlocked = Scripts.interfaceScript.trackUnlocked = false;
	}
	
	public GameObject[] DriverLabel = new GameObject[8];
	public GameObject[] RaceTimeLabel = new GameObject[8];
	public GameObject[] Character = new GameObject[8];

	void Start() {
		
		// Places 1, 2 and 3 get gold, silver and bronze cups, and any higher place hides the cup;
		// in split screen the cup is hidden whatever the place.
		if(GameData.playerData[0].playerControllerRacePosition <= 3) {
			
			string spriteName = string.Empty;
			if(GameData.playerData[0].playerControllerRacePosition == 1) spriteName = "CupGoldBig";
			if(GameData.playerData[0].playerControllerRacePosition == 2) spriteName = "CupSilverBig";
			if(GameData.playerData[0].playerControllerRacePosition == 3) spriteName = "CupBronzeBig";
			
			cup.spriteName = spriteName;
			cupShadow.spriteName = spriteName;	
		}
		else {
			transform.FindChild("Cup").gameObject.SetActive(false);	
		}
		
		if(GameData.splitScreen) {
			transform.FindChild("Cup").gameObject.SetActive(false);	
		}
		
		trackName = Data.Shared["Tracks"].d[Data.track].d["Name"].s;
		
		// Each row is parented under CharacterResults and starts hidden; Update activates one row
		// per finisher.
		for(int i=0; i<8; ++i) {
			Character[i] = Instantiate(CharacterResult) as GameObject;
			Character[i].transform.parent = transform.FindChild("CharacterResults").transform;
			Character[i].SetActive(false);
		}
		
		CollectedStars.text = PickupsManager.starsCollected.ToString();
		
		UnlockCheck();
	}

	void Update () {
			

		// Labels are hidden and the rows are refilled every frame, so finishers added to the list
		// appear as they arrive.
		for(int i=0; i<8; ++i) {
			DriverLabel[i].SetActive(false);
			RaceTimeLabel[i].SetActive(false);
		}



		int j=0;
		foreach(KeyValuePair<float,KartController> finishedController in GameData.finishList) {

			

			// Rows step down 42 units from y = 150, so the third finisher sits at 150 − 2×42 = 66
			// and shows place 3.
			Character[j].gameObject.transform.localPosition = new Vector3(0,150-j*42,0);
			Character[j].SetActive(true);
			

			Character[j].transform.FindChild("CharacterNameLabel").GetComponent<UILabel>().text = finishedController.Value.controllerName;
			Character[j].transform.FindChild("BackgroundSprite").transform.FindChild("CharacterSprite").GetComponent<UISprite>().spriteName = "Character"+finishedController.Value.controllerCharacter;
			Character[j].transform.FindChild("PositionLabel").GetComponent<UILabel>().text  = (j+1).ToString();
			Character[j].transform.FindChild("RaceTimeLabel").GetComponent<UILabel>().text  = GenericFunctionsScript.ConvertTimeToStringMSS(finishedController.Key);
			Character[j].transform.FindChild("NewRecordLabel").gameObject.SetActive(false);

			// AI rows hide the player marker. Human rows show it, and in split screen the marker
			// is named from the player ID, such as "P2Small".
			if(finishedController.Value.isAIController) {
				Character[j].transform.FindChild("PlayerSprite").gameObject.SetActive(false);
			}
			else {
				if(GameData.splitScreen) {
					Character[j].transform.FindChild("PlayerSprite").GetComponent<UISprite>().spriteName = "P"+finishedController.Value.playerID+"Small";
				}

				Character[j].transform.FindChild("PlayerSprite").gameObject.SetActive(true);




				// In split screen the record check uses the finisher's own playerID rather than
				// player 0, once both players have finished.
				if(GameData.splitScreen) {
					// In split screen, no row gets the record label until player slots 1 and 2
					// have both finished. A time equal to the time to beat does not count as a
					// record.
					if(GameData.playerData[1].playerControllerIsFinished && GameData.playerData[2].playerControllerIsFinished) {
						if(GameData.playerData[finishedController.Value.playerID].playerControllerRaceTime < GameData.timeToBeat) {
							Character[j].transform.FindChild("NewRecordLabel").gameObject.SetActive(true);	
						}
					}
				}
				else{
					if(GameData.playerData[0].playerControllerRaceTime < GameData.timeToBeat) {
						Character[j].transform.FindChild("NewRecordLabel").gameObject.SetActive(true);	
					}
				}
			}

			j++;
			
		}
		
		
		
	}
}
