using UnityEngine;

public class LocTest : MonoBehaviour
{
	// Use this for initialization
	void Awake ()
    {
        // Set in Awake so English is in place before any Start runs.
        Localization.language = "English";
	}

	void Start ()
	{
	}
	
	// Update is called once per frame
	void Update ()
    {	
		// L logs the StartButtonText entry as a quick lookup check.
		if (Input.GetKeyUp(KeyCode.L))
        {
            Localization.language = "English";
            Debug.Log(Localization.Get("StartButtonText"));
        }
	}
}
