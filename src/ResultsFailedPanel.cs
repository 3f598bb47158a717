/*
 * Shows the target time and the stage time on the failed-result screen as minutes and seconds.
 */
using UnityEngine;

public class ResultsFailedPanel : MonoBehaviour {
	
	public UILabel targetTime;
	public UILabel time;

	void Start () {
		targetTime.text = GenericFunctionsScript.ConvertTimeToStringMSS(GameData.timeToBeat);
		time.text = GenericFunctionsScript.ConvertTimeToStringMSS(GameData.rallyStageTime);
	}
}
