/*
 * Sets up the car selection buttons at start. Each button is first drawn locked and shows its
 * unlock star cost. It is unlocked if its character is in GameData.unlockedCharacters, and it also
 * shows the new icon if the character is in GameData.newCharacters. Finally the collected star
 * total is shown.
 */
using UnityEngine;
using System;


public class CarsPanel: MonoBehaviour
{
	public UILabel CollectedStars;
	public GameObject[] CarButton = new GameObject[9];
	
	
	void Start ()
	{
		int carNo = 0;
		// Every button starts locked. carNo is 1-based and must match the Car{carNo}Selector child, so
		// array order matters.
		foreach (GameObject carButton in CarButton)
		{
			carNo = carNo + 1;
			carButton.transform.FindChild("Car" + carNo + "Selector").transform.gameObject.SetActive(false);
			carButton.transform.FindChild("LockedIcon").transform.gameObject.SetActive(true);
			carButton.transform.FindChild("CarName").transform.gameObject.SetActive(false);
			carButton.transform.FindChild("NewIcon").transform.gameObject.SetActive(false);
			carButton.transform.FindChild("CharacterSprite").GetComponent<UISprite>().color = Color.black;
			carButton.transform.FindChild("SelectedPlayerSprite").transform.gameObject.SetActive(false);
			carButton.collider.enabled = false;
			//Stars needed
			string charac = carButton.name.Substring(0,carButton.name.Length-6);
			// TrimStart strips any leading run of the characters K, a, r and t, so KartMilo
			// becomes Milo.
			charac = charac.TrimStart(new Char[] {'K','a','r','t'});
			// The stripped name is the key into the shared unlock-star table and is also compared
			// against the unlocked and new character lists below.
			int stars = Data.Shared["CharacterUnlockStars"].d[charac].i;
			carButton.transform.FindChild("LockedIcon").transform.FindChild("UnlockStarsLabel").GetComponent<UILabel>().text = stars.ToString();
			
			foreach (string unlockedCharacter in GameData.unlockedCharacters)
			{
				if (charac == unlockedCharacter)
				{
					carButton.transform.FindChild("Car" + carNo + "Selector").transform.gameObject.SetActive(true);
					carButton.transform.FindChild("LockedIcon").transform.gameObject.SetActive(false);
					carButton.transform.FindChild("NewIcon").transform.gameObject.SetActive(false);
					carButton.transform.FindChild("CarName").transform.gameObject.SetActive(true);
					carButton.transform.FindChild("CharacterSprite").GetComponent<UISprite>().color = Color.white;
					carButton.collider.enabled = true;
					
					foreach (string newName in GameData.newCharacters)
					{
						if (charac == newName)
						{
							//Keep newIcon for that character
							carButton.transform.FindChild("NewIcon").transform.gameObject.SetActive(true);
						}
					}
				}
			}
		}
		CollectedStars.text = GameData.stars.ToString();
	}
}
