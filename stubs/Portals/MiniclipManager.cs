// Stand-in for the Norronor portal's manager (scores, leaderboards and silent awards), which is not
// rebuilt: it keeps and prints what the game gives it.
using System.Collections.Generic;
using UnityEngine;

public class MiniclipManager : MonoBehaviour
{
	public List<string> scores = new List<string>();
	public List<uint> awards = new List<uint>();

	public void submitScore(int time, uint trackNr, string trackName)
	{
		scores.Add(trackNr + ":" + time);
		Debug.Log("Norronor portal: score " + time + " ms on board " + trackNr + " (" + trackName + ")");
	}

	public void ToLeaderboards(uint trackNr, string trackName)
	{
		Debug.Log("Norronor portal: leaderboard " + trackNr + " (" + trackName + ") opened");
	}

	public void giveSilentAward(uint awardId)
	{
		awards.Add(awardId);
		Debug.Log("Norronor portal: silent award " + awardId);
	}
}
