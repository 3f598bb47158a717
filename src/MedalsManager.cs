using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The ten medals: 1 first race, 2 race lost, 3 track records, 4 item boxes, 5 hits on rivals,
/// 6 turbo pads, 7 all tracks, 8 all racers, 9 races won, 10 first places. Progress is kept in
/// GameData.medalProgression (i the count, b once awarded); the targets are the shared
/// MedalTargets.
/// </summary>
public class MedalsManager : MedalsBaseManager {
	
	// These medals are told a running total (tracks with a record, tracks and racers unlocked,
	// tracks won first); the others are told an increment.
	private static readonly int[] pTotalMedals = { 3, 7, 8, 10 };
	
	public override void UpdateMedal (int aMedal, int anAmount) {
		string tKey = aMedal.ToString();
		if (!GameData.medalProgression.ContainsKey(tKey)) {
			GameData.medalProgression.Add(tKey, new DicEntry());
		}
		DicEntry tProgress = GameData.medalProgression[tKey];
		
		if (System.Array.IndexOf(pTotalMedals, aMedal) != -1) {
			tProgress.i = anAmount;
		}
		else {
			tProgress.i += anAmount;
		}
		
		int tTarget = Data.Shared["MedalTargets"].d[tKey].i;
		Debug.Log("Medal " + aMedal + ": " + tProgress.i + "/" + tTarget);
		
		if (tProgress.b || tProgress.i < tTarget) return;
		
		tProgress.b = true;
		Debug.Log("Medal " + aMedal + " awarded");
		if (Scripts.interfaceScript != null) {
			Scripts.interfaceScript.DisplayTrophy(aMedal);
		}
		SelriVoScript.SendAchievement(aMedal);
		UserData.Save();
	}
}
