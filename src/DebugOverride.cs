//Debug script to use while testing menu/interface scenes. Applied to a GameObject in the scene.
using UnityEngine;

public class DebugOverride : MonoBehaviour
{
    public string startUp;

    public GameObject myInterface;
    public GameObject myCamera;
    public GameObject myAnchor;
    public GameObject myInterfacePanel;
    public GameObject myMenu;
    public Transform parent; //InterfacePanel parent object.
    //shared for instants
    public GameObject medalPrefab;
    /// <summary>
    /// Sets the scene up once according to startUp; a value other than "Menu" or "Interface" leaves
    /// every object as placed in the scene.
    /// </summary>
    void Start()
    {
        switch (startUp)
        {
            ///////////////////////////////////////////
            case "Menu":                    
                // The interface object is hidden yet its InterfaceScript is switched on; an
                // enabled component on an inactive object gets no Start or Update until the object
                // is activated.
                myInterface.gameObject.SetActive(false);
                myInterface.GetComponent<InterfaceScript>().enabled = true;
                myMenu.gameObject.SetActive(true);
                //two tweens, required during debug
                myMenu.transform.Find("Camera").gameObject.SetActive(true);
                myMenu.transform.Find("Localization").gameObject.SetActive(true);
                break;
            ///////////////////////////////////////////
            case "Interface":
                myMenu.gameObject.SetActive(false);
                myInterface.gameObject.SetActive(false);
                myInterface.GetComponent<InterfaceScript>().enabled = false;
                myCamera.gameObject.SetActive(true);
                myAnchor.gameObject.SetActive(true);
                myInterfacePanel.gameObject.SetActive(true);
                // Transform.Find looks among direct children by name here; the Localization child
                // is marked active but stays hidden while myInterface itself is inactive.
                myInterface.transform.Find("Localization").gameObject.SetActive(true);
                // Replaces any parent set in the Inspector with the panel's own transform.
                parent = myInterfacePanel.GetComponent<Transform>(); //IP parent 
                break;                
        }

    }	
    
    // Update is called once per frame
    void Update()
    {
        if (Input.GetKeyUp("f"))
        {
            GenericFunctionsScript.Fade("FromWhite");
        }
    }
}
