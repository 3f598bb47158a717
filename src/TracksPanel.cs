/*
 * Sets up the nine track buttons in order. Each starts locked and disabled; if its track is in the
 * unlocked list, it is enabled and decorated. A finish place of 3 or better shows a small cup, a
 * track in the new-tracks list shows a "new" icon in place of the cup, and a set record shows a
 * stopwatch.
 */
using UnityEngine;

public class TracksPanel : MonoBehaviour
{
	public GameObject[] TrackButton = new GameObject[9];
	
	void Start ()
	{
		int trackNo = 0;
		
		foreach(GameObject trackButton in TrackButton) {
			
			// trackNo is 1-based and follows array order, so the first button looks for the child
			// "Track1Selector".
			trackNo += 1;
			
			trackButton.transform.FindChild("Track"+trackNo+"Selector").transform.gameObject.SetActive(true);
			trackButton.transform.FindChild("LockedIcon").transform.gameObject.SetActive(true);
			trackButton.transform.FindChild("NewIcon").transform.gameObject.SetActive(false);
			
			trackButton.collider.enabled=false;
			
			trackButton.transform.FindChild("StopwatchIcon").transform.gameObject.SetActive(false);
			
			foreach(string unlockedTrack in GameData.unlockedTracks) {
								
				// The track id is the button name minus its last six characters, so a button named
				// "ForestButton" gives "Forest".
				string currentButtonTrack = trackButton.name.Substring(0,trackButton.name.Length-6);
				
				if(currentButtonTrack == unlockedTrack) {
					
					trackButton.collider.enabled = true;
					trackButton.transform.FindChild("Track"+trackNo+"Selector").transform.gameObject.SetActive(true);
					trackButton.transform.FindChild("LockedIcon").transform.gameObject.SetActive(false);
                  
					if(GameData.trackFinishPositions[currentButtonTrack].i <= 3) {
						
						// Gold is the default, so any place of 3 or less other than 2 or 3 gets
						// gold, including 0.
						string spriteName = "CupGoldSmall";
						if(GameData.trackFinishPositions[currentButtonTrack].i == 2) spriteName = "CupSilverSmall";
						if(GameData.trackFinishPositions[currentButtonTrack].i == 3) spriteName = "CupBronzeSmall";
                        
						trackButton.transform.FindChild("NewIcon").GetComponent<UISprite>().spriteName = spriteName;
						trackButton.transform.FindChild("NewIcon").transform.gameObject.SetActive(true);
					}
					
					foreach(string newTrack in GameData.newTracks) {
						if(currentButtonTrack == newTrack) {
							trackButton.transform.FindChild("NewIcon").GetComponent<UISprite>().spriteName = "NewIcon";
							trackButton.transform.FindChild("NewIcon").transform.gameObject.SetActive(true);	
						}
					}
					
					foreach(string timedTrack in GameData.setTrackRecords) {
						if(currentButtonTrack == timedTrack) {
							trackButton.transform.FindChild("StopwatchIcon").transform.gameObject.SetActive(true);	
						}	
					}
				}
			}
		}
	}
}
