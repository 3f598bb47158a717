using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Sends achievement unlocks as HTTP requests, polls them each frame and retries failures up to
/// MAX_SEND attempts per achievement.
/// </summary>
public class SelriVoScript : MonoBehaviour 
{
	private const string API_KEY_DEVELOPMENT = "YOUR_DEVELOPMENT_API_KEY";
	private const string API_KEY_PRODUCTION = "YOUR_PRODUCTION_API_KEY";
	
	private bool pIsDevelopment = false;
	
	private string pUser_id = string.Empty;
	private string pUser_token = string.Empty;
	
	
	private WWW[] pCommAchievements = null;
	private int[] pCommAchievementsResend = null;
	private const int MAX_SEND = 3;
	
	#region Initialize
	
	/// <summary>
	/// Creates the persistent handler object
	/// </summary>
	private static SelriVoScript pSelriVoScript = null;	
	static public void Initialize()
	{
		// Web player messages reach a GameObject by name, so page script sending WebCall_ data
		// depends on this name.
		GameObject go = new GameObject("SelriVoHandler");
		pSelriVoScript = go.AddComponent<SelriVoScript>();
		// Kept across scene loads so user data and pending requests survive.
		DontDestroyOnLoad(go);
	}
	
	#endregion

	#region Handle calls
	
	/// <summary>
	/// Call from other scripts directly
	/// </summary>
	/// <param name="anAchievementNum"></param>
	static public void SendAchievement(int anAchievementNum)
	{
		// Before Initialize, achievement calls are silently dropped.
		if(pSelriVoScript != null)
		{
			pSelriVoScript.SendAchievementScript(anAchievementNum);
		}
	}
	
	#endregion
	
	#region Unity external function
	
	
	
	/// <summary>
	/// Calls the web function to ask for the user data.
	/// The function then returns the information
	/// </summary>
	void Start()
	{
		CallToJavaScript();
	}
	
	/// <summary>
	/// The web function retrieves the real user data and sends it to the corresponding variables
	/// </summary>
	void CallToJavaScript()
	{
		Application.ExternalCall("SendUnityStartInfo");
	}
	
	/// <summary>
	/// Receives from webplayer javascript
	/// </summary>
	/// <param name="anIsDevelopment"></param>
	public void WebCall_is_development(string anIsDevelopment)
	{
		// Only "1" or any casing of "true" selects development; anything else means production.
		pIsDevelopment = (anIsDevelopment == "1" || anIsDevelopment.ToLower() == "true");
	}
	
	/// <summary>
	/// Receives from webplayer javascript
	/// </summary>
	/// <param name="anUserID"></param>
	public void WebCall_user_id(string anUserID)
	{
		pUser_id = anUserID;
	}
	
	/// <summary>
	/// Receives from webplayer javascript
	/// </summary>
	/// <param name="anUserToken"></param>
	public void WebCall_user_token(string anUserToken)
	{
		pUser_token = anUserToken;
	}
	
	#endregion
	
	#region Send request
	
	/// <summary>
	/// Send achievement
	/// </summary>
	/// <param name="anAchievementNum"></param>
	private void SendAchievementScript(int anAchievementNum)
	{
		// Is first time?
		if(pCommAchievements == null)
		{
			// Sized 11, so achievement numbers must be 0 to 10.
			pCommAchievements = new WWW[11];
			pCommAchievementsResend = new int[11];
			
			for(int i = 0; i < 11; i++)
			{
				pCommAchievements[i] = null;
				pCommAchievementsResend[i] = MAX_SEND;
			}
		}
		
		// Check for resend
		if(pCommAchievementsResend[anAchievementNum] == 0)
		{
			return;
		}
		// Counted before the user checks, so a send skipped for missing user data still uses an
		// attempt.
		pCommAchievementsResend[anAchievementNum]--;
		
		// Check things
		if(pUser_id.Length == 0)
		{
			Debug.LogError("No user_id set!");
			return;
		}
		if(pUser_token.Length == 0)
		{
			Debug.LogError("No pUser_token set!");
			return;
		}
		
		// Send!
		string url;
		if(pIsDevelopment)
		{
            url = "https://api.selrivo.com/lechuck/server/stat/unlock_achievement_"+anAchievementNum+"/put/?api_key="+API_KEY_DEVELOPMENT+"&user_token="+pUser_token+"&user_id="+pUser_id+"&value=1";
		}
		else
		{
			url = "https://api.selrivo.com/lechuck/server/stat/unlock_achievement_"+anAchievementNum+"/put/?api_key="+API_KEY_PRODUCTION+"&user_token="+pUser_token+"&user_id="+pUser_id+"&value=1";
		}
		
		pCommAchievements[anAchievementNum] = new WWW(url);
	}
	
	#endregion
	
	#region Incoming request

	// Update is called once per frame
	void Update () 
	{
		// Nothing sent yet
		if(pCommAchievements == null) return;
		
		// Check every achievement
		for(int i = 0; i < 11; i++)
		{
			// Check if the achievement is being processed
			if((pCommAchievements[i] != null) && (pCommAchievements[i].isDone))
			{
				// Reset flag
				bool lOK = false;
				
				// Req done
				if (pCommAchievements[i].error != null) 
				{
					Debug.LogWarning("SelriVoScript::Error in sending achievement: " + pCommAchievements[i].error);
				}
				else 
				{
					var JSONObject = MiniJSON.Json.Deserialize(pCommAchievements[i].text) as Dictionary<string, object>;
					
					if(JSONObject == null || JSONObject.Count < 1)
					{
						Debug.LogWarning("SelriVoScript::Error No JSON dictionary!");
					}
					else
					{
						// Check if we have a status
						if(JSONObject.ContainsKey ("status"))
						{
							var dataObject = JSONObject["status"] as Dictionary<string, object>;
							
							if(dataObject == null || dataObject.Count < 1)
							{
								Debug.LogWarning("SelriVoScript::Error No JSON dictionary within status!");
							}
							else
							{
								if(dataObject.ContainsKey("success"))
								{
									// lOK becomes true only when status.success converts to true.
									lOK = System.Convert.ToBoolean(dataObject["success"]);
								}
								else
								{
									Debug.LogWarning("SelriVoScript::Error No success key found!");
								}
							}
						}
						else
						{
							Debug.LogWarning("SelriVoScript::Error No status key found!");
						}
					}
					
				}
				
				// The achievement have ended
				pCommAchievements[i] = null;
				
				// Resend if achievement sending wasn't possible
				if(!lOK)
				{
					// Goes through the counter check, so with MAX_SEND 3 an achievement gets the
					// first send plus at most two retries.
					SendAchievement(i);
				}
			}
		}
	}	
	
	#endregion
}
