using System.Collections;
using UnityEngine;

public static class GenericFunctionsScript {
	
	private const float pFadeDuration = 0.5f;
	
	/// <summary>
	/// Minutes, seconds and hundredths: 62.537 seconds reads 1:02.53.
	/// </summary>
	public static string ConvertTimeToStringMSS (float aTime) {
		int tHundredths = (int)(aTime * 100f);
		int tMinutes = tHundredths / 6000;
		int tSeconds = (tHundredths / 100) % 60;
		return tMinutes + ":" + tSeconds.ToString("00") + "." + (tHundredths % 100).ToString("00");
	}
	
	/// <summary>
	/// Plays a fade named From&lt;A&gt;To&lt;B&gt;&lt;Action&gt;, where A and B are White, Black or Zero
	/// (clear): the "Fade" overlay goes under the interface's fade panel, replacing an earlier
	/// one, runs from A to B in real time, and then the interface runs the action (LoadTrack,
	/// RetryGame, QuitGame); an action it has no method for is ignored. "FromWhite" fades from
	/// white to clear.
	/// </summary>
	public static void Fade (string aFade) {
		InterfaceScript tInterface = Scripts.interfaceScript;
		if (tInterface == null) {
			Debug.LogWarning("Fade " + aFade + " without an interface");
			return;
		}
		
		string tRest = aFade.StartsWith("From") ? aFade.Substring(4) : aFade;
		string tFrom = Shade(ref tRest);
		string tTo = "Zero";
		if (tRest.StartsWith("To")) {
			tRest = tRest.Substring(2);
			string tShade = Shade(ref tRest);
			if (tShade != string.Empty) tTo = tShade;
		}
		
		Transform tOld = tInterface.fadePanel.transform.Find("Fade(Clone)");
		if (tOld != null) Object.DestroyImmediate(tOld.gameObject);
		
		GameObject tFade = Loader.LoadGameObject("Shared", "2D/Fade");
		tFade.transform.parent = tInterface.fadePanel.transform;
		tFade.transform.localPosition = Vector3.zero;
		tFade.transform.localScale = Vector3.one;
		
		Color tStart = Colour(tFrom, tTo);
		Color tEnd = Colour(tTo, tFrom);
		tFade.GetComponent<UISprite>().color = tStart;
		tInterface.StartCoroutine(RunFade(tFade, tStart, tEnd, tRest));
	}
	
	private static string Shade (ref string aText) {
		foreach (string tShade in new string[] { "White", "Black", "Zero" }) {
			if (aText.StartsWith(tShade)) {
				aText = aText.Substring(tShade.Length);
				return tShade;
			}
		}
		return string.Empty;
	}
	
	/// <summary>
	/// Zero is the other end's colour, clear.
	/// </summary>
	private static Color Colour (string aShade, string anOther) {
		switch (aShade) {
		case "White": return Color.white;
		case "Black": return Color.black;
		default:
			Color tClear = anOther == "White" ? Color.white : Color.black;
			tClear.a = 0f;
			return tClear;
		}
	}
	
	private static IEnumerator RunFade (GameObject aFade, Color aStart, Color anEnd, string anAction) {
		float tBegin = Time.realtimeSinceStartup;
		UISprite tSprite = aFade.GetComponent<UISprite>();
		
		while (Time.realtimeSinceStartup - tBegin < pFadeDuration) {
			// A newer fade replaced this one: its action is dropped.
			if (aFade == null) yield break;
			
			float t = (Time.realtimeSinceStartup - tBegin) / pFadeDuration;
			tSprite.color = new Color(Mathf.Lerp(aStart.r, anEnd.r, t), Mathf.Lerp(aStart.g, anEnd.g, t), Mathf.Lerp(aStart.b, anEnd.b, t), Mathf.Lerp(aStart.a, anEnd.a, t));
			yield return null;
		}
		if (aFade == null) yield break;
		
		tSprite.color = anEnd;
		if (anAction != string.Empty && Scripts.interfaceScript != null) {
			Scripts.interfaceScript.gameObject.SendMessage(anAction, null, SendMessageOptions.DontRequireReceiver);
		}
	}
}
