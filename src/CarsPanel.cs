using UnityEngine;
using System;


public class CarsPanel: MonoBehaviour
{
	public UILabel CollectedStars;
	public GameObject[] CarButton = new GameObject[9];
	
	
	void Start ()
	{
		int z = 0;
		// Every button starts locked. z is 1-based and must match the Car{z}Selector child, so
		// array order matters.
		foreach (GameObject b in CarButton)
		{
			z = z + 1;
			b.transform.FindChild("Car" + z + "Selector").transform.gameObject.SetActive(false);
			b.transform.FindChild("LockedIcon").transform.gameObject.SetActive(true);
			b.transform.FindChild("CarName").transform.gameObject.SetActive(false);
			b.transform.FindChild("NewIcon").transform.gameObject.SetActive(false);
			b.transform.FindChild("CharacterSprite").GetComponent<UISprite>().color = Color.black;
			b.transform.FindChild("SelectedPlayerSprite").transform.gameObject.SetActive(false);
			// Locked buttons cannot be clicked.
			b.collider.enabled = false;
			//Stars needed
			string charac = b.name.Substring(0,b.name.Length-6);
			charac = charac.TrimStart(new Char[] {'K','a','r','t'});
			// The trimmed name must exist as a key in CharacterUnlockStars.
			int stars = Data.Shared["CharacterUnlockStars"].d[charac].i;
			b.transform.FindChild("LockedIcon").transform.FindChild("UnlockStarsLabel").GetComponent<UILabel>().text = stars.ToString();
			
			foreach (string name in GameData.unlockedCharacters)
			{
				if (charac == name)
				{
					b.transform.FindChild("Car" + z + "Selector").transform.gameObject.SetActive(true);
					b.transform.FindChild("LockedIcon").transform.gameObject.SetActive(false);
					b.transform.FindChild("NewIcon").transform.gameObject.SetActive(false);
					b.transform.FindChild("CarName").transform.gameObject.SetActive(true);
					b.transform.FindChild("CharacterSprite").GetComponent<UISprite>().color = Color.white;
					b.collider.enabled = true;
					
					// NewIcon is shown only for characters that are both unlocked and new.
					foreach (string newName in GameData.newCharacters)
					{
						if (charac == newName)
						{
							//Keep newIcon for that character
							b.transform.FindChild("NewIcon").transform.gameObject.SetActive(true);
						}
					}
				}
			}
		}
		CollectedStars.text = GameData.stars.ToString();
	}
}
