/*
 * Drives the loading screen. In the "Level" scene it scales the bar from the track's streaming
 * progress, adding 0.1 for each of the five track prefabs still missing. It loads the "Game" scene
 * once streaming is complete and hides the panels once LevelScript reports the level loaded. In
 * other scenes the bar fills over about one second, then either shows a splash panel for 3.9
 * seconds or loads "Game" directly. Branding buttons open localized or literal URLs.
 */
using UnityEngine;

public class LoaderScript : MonoBehaviour {
	
	public GameObject loaderCamera;
	
	public GameObject backgroundPanel;
	public GameObject loaderPanel;
	public GameObject splashPanel;
	public GameObject aButton;
	public GameObject loadingBar;
	
	private float pLoadingBarPercentage;
	
	void Awake()
	{
		loaderCamera.SetActive(true);
		
		pLoadingBarPercentage = 0;
	}
	// Initialization
	void Start () 
	{
		Languages.Init();
		
		loaderPanel.SetActive(true);
	}
	
	void Update()
	{
        if (Data.scene == "Level")
        {
            loaderPanel.SetActive(false);
            // Streaming progress fills only the first half of the bar. For example, progress 0.6
            // gives 0.3, and with all five prefabs still missing below it becomes 0.8.
            pLoadingBarPercentage = Application.GetStreamProgressForLevel(Data.track) * 0.5f;
            if (pLoadingBarPercentage >= 0.5f)
            {
                LoadlevelGameLoaderPanelStay();
            }
			
			 if(Scripts.levelScript != null)
			{
				if(GameObject.Find(Data.track +"_Prefab") == null)
				{
					pLoadingBarPercentage += 0.1f;
				}
				if(GameObject.Find(Data.track +"Dummies_Prefab") == null)
				{
					pLoadingBarPercentage += 0.1f;
				}
				if(GameObject.Find(Data.track +"Misc_Prefab") == null)
				{
					pLoadingBarPercentage += 0.1f;
				}
				if(GameObject.Find(Data.track +"Path_Prefab") == null)
				{
					pLoadingBarPercentage += 0.1f;
				}
				if(GameObject.Find(Data.track +"Skybox_Prefab") == null)
				{
					pLoadingBarPercentage += 0.1f;
				}
			
				 if(Scripts.levelScript.levelLoaded)
	            {
		            HideLoaderPanel();
	            }
			}
			
        }
        else
        {
            // At one unit per second the bar reaches 1 after roughly one second of unscaled frame
            // time.
            pLoadingBarPercentage += Time.deltaTime * 1;
            if (pLoadingBarPercentage >= 1)
            {
                if (Data.splash)
                {
                    ShowSplashLoadLevelGame();
                }
                else
                {
                    LoadlevelGame();
                }
            }
        }
		// The bar's width is its x scale, so values are meant to run from 0 to 1.
		loadingBar.transform.localScale = new Vector3(pLoadingBarPercentage,1,1);
	}
	
	public void LoadlevelGameLoaderPanelStay()
	{		
		Application.LoadLevel ("Game");	
	}
	
	
	
	public void HideLoaderPanel()
	{		
        loaderPanel.SetActive(false);
		splashPanel.SetActive(false);
		pLoadingBarPercentage = 0;
	}
	
	
	public void ShowSplashLoadLevelGame()
	{		
		loaderPanel.SetActive(false);		
		splashPanel.SetActive(true);
		pLoadingBarPercentage = 0;
		// Waits 3.9 seconds with the splash shown before switching scenes.
		Invoke("LoadlevelGame", 3.9f);
	}
	
	public void LoadlevelGame()
	{		
		loaderPanel.SetActive(false);
		splashPanel.SetActive(false);
		pLoadingBarPercentage = 0;
		Application.LoadLevel ("Game");	
	}
	/// <summary>
	/// Stores the pressed object, then dispatches on its name; names not handled below do nothing.
	/// </summary>
	public void OnButton(GameObject go)
	{
		aButton = go;		
		OnButton(go.name);
	}
	public void OnButton(string aButtonName)
	{
		Debug.Log("Interface OnButton received: " + aButtonName);
		switch (aButtonName)
		{
		    case "BrandingButton":
				OpenURL("BrandingURL");		
				Scripts.audioManager.PlaySFX("Interface/Select");
			    break;
		    case "BrandingSplashButton":
				OpenURL("BrandingSplashURL");		
				Scripts.audioManager.PlaySFX("Interface/Select");
			    break;
		}
	}
	
	
	public void OpenURL(string url)	
	{
		string openURL;
		// Any string containing a dot is used as the address itself; anything else is treated as a
		// localization key.
		if(url.Contains("."))
		{
			openURL = url;	
		}
		else
		{
			openURL = Localization.Get(url);
		}
		
		string myEval = "window.open(\"" + openURL + "\", \"_blank\")";
		
		Debug.Log ("OpenURL called,  myEval: " + myEval);
        // On web-player platforms, one specific branding value opens the link in a new browser tab
        // through window.open, while other brandings and all other platforms use
        // Application.OpenURL.
        if (Application.platform == RuntimePlatform.WindowsWebPlayer || Application.platform == RuntimePlatform.OSXWebPlayer)
		{
            if (Data.branding != "SelriVo")
            {
                Application.OpenURL(openURL);
            }
            else
            {
                Application.ExternalEval(myEval);
            }
		}
		else
		{
			Application.OpenURL(openURL);
		}
		
	}
	
	
}
