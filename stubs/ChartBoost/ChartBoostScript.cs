// Stand-in for the ChartBoost ad service, which is not rebuilt: no ad is ever shown, and each
// call says so.
using UnityEngine;

public static class ChartBoostScript
{
	public static void Initialize()
	{
		Debug.Log("ChartBoost: initialized (ads are not shown in this build)");
	}

	public static void ShowInterstitial(string location)
	{
		Debug.Log("ChartBoost: interstitial asked for at " + location + ", none shown");
	}
}
