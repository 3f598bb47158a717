/*
 * Runs the in-race HUD: it publishes itself as Scripts.interfacePanel, builds UI lookups for three
 * player slots, plays the start countdown and then redraws laps, items, positions, race times and
 * character markers from GameData and TrackData every frame. Slot 0 serves single player and slots
 * 1 and 2 serve split screen, as chosen by GameData.splitScreen. Awake needs
 * Scripts.interfaceScript already set, Start fills playerElement, and Update and
 * InterfacePanelSequence both index the entries Start fills. Update draws nothing until
 * Scripts.levelScript reports the level loaded. The popup and gauge methods are not called within
 * this class.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class InterfacePanel : MonoBehaviour
{
    public GameObject brandingButton;
    public GameObject checkpointTimeBg;
    public GameObject controls;
    public GameObject controlButtons;
    public UISprite soundButtonSprite;
    public GameObject countDown;
    public UILabel countDownLabel;
    public GameObject nitroMeter;
    public UISprite nitroMeterFill;
    public GameObject hitOverlay;
    public TweenAlpha hitOverlayTween;
    public GameObject endFill;
    public TweenAlpha endFillTween;
    public GameObject speedoMeter;
    public GameObject speedometerNeedleBase;
    public GameObject timeBG;
    public UILabel time;
    public UILabel targetTime;
    public GameObject wrongWay;
    public GameObject pickUps;
    public GameObject pickUpPrefab;
    public GameObject checkpointTimeMessage;
    /// <summary>
    /// Seconds the checkpoint message has left on screen: ShowCheckpointTime sets it to 3 and
    /// UpdateCheckpointTime counts it down and hides the message once it drops below zero.
    /// </summary>
    float pCheckpointDisplayTime;
    public GameObject aButton;
    /// <summary>
    /// Needle angles for zero and full speed; UpdateSpeedometer interpolates between them.
    /// </summary>
    private Vector3 startRotation;
    private Vector3 endRotation;
    /// <summary>
    /// Interpolation factor last computed by UpdateSpeedometer from GameData.carSpeed.
    /// </summary>
    public float currentRotationFloat;

    public GameObject itemsParent;
    public GameObject[] item;

    public GameObject charactersParent;
    public GameObject[] character;

    public GameObject positionParent;

    public GameObject lapParent;
    public bool shownFinalLap;

    public GameObject touchControls;
    public GameObject primaryFireButton;
    public GameObject secondaryFireButton;

    /// <summary>
    /// Per-slot widget lookups; this three-element initializer is replaced by a fresh array in
    /// Start, which is what actually fills the entries.
    /// </summary>
    public PlayerElements[] playerElement = new PlayerElements[3];

    /// <summary>
    /// A struct, so fields are assigned through playerElement[i] in place; copying an element into
    /// a local and editing that copy would leave the array unchanged.
    /// </summary>
    public struct PlayerElements
    {
        public GameObject root;
        public GameObject finalLap;
        public GameObject finished;
        public GameObject raceOver;
        public GameObject wrongWay;        
        public GameObject hitOverlay;
        public GameObject itemsParent;
        public GameObject[] item;
        public GameObject lapParent;
        public GameObject positionParent;
        public bool shownFinalLap;

        public GameObject Countdown;
        public GameObject BackgroundBar;
        public GameObject TimeBG;
        public GameObject TimeLabel;
    }

    void Awake()
    {
        // Z angles 89.9 and -179.9 span 269.8 degrees of needle sweep.
        startRotation = new Vector3(0f, 0f, 89.9f);
        endRotation = new Vector3(0f, 0f, -179.9f);
        currentRotationFloat = 0f;

        // Registers this panel in the shared Scripts holder; the lines below read
        // Scripts.interfaceScript, so it must already be assigned or Awake throws.
        Scripts.interfacePanel = this;

        Scripts.interfaceScript.cinematicPanel.SetActive(true);

        // The track identifier doubles as the localization key for the cinematic header and its
        // shadow copy, so both show the same localized title.
        string trackHeaderKey = Data.track;
        Scripts.interfaceScript.cinematicPanel.transform.FindChild("Header").gameObject.GetComponent<UILocalize>().key = trackHeaderKey;
        Scripts.interfaceScript.cinematicPanel.transform.FindChild("Header").transform.FindChild("ShadowHeader").gameObject.GetComponent<UILocalize>().key = trackHeaderKey;

        // Touch controls stay hidden until the countdown in InterfacePanelSequence finishes.
        touchControls.SetActive(false);
    }

    /// <summary>
    /// Clears the touch inputs when the panel is disabled so no forward or fire value stays held
    /// after the HUD goes away.
    /// </summary>
    void OnDisable()
    {
        GameData.DeactivateEasyJoystick();

        GameData.touchForward = 0f;
        GameData.touchPrimaryFire = 0f;
        GameData.touchSecondaryFire = 0f;
    }

    void Start()
    {
        Scripts.audioManager.PlaySFX("Jingles/GetReady");
        Scripts.interfaceScript.timeToBeat.text = GenericFunctionsScript.ConvertTimeToStringMSS(GameData.timeToBeat);

        // Iterating a Transform walks its direct children; every child whose name lacks
        // "Background" is hidden, including the Player0 to Player2 roots, so only the background
        // shows until InterfacePanelSequence reveals the rest.
        foreach (Transform singleTransform in transform)
        {
            if (!singleTransform.gameObject.name.Contains("Background"))
            {
                singleTransform.gameObject.SetActive(false);
            }
        }

        Scripts.audioManager.StopAllMusic();

        // Each slot needs a child named Player0, Player1 or Player2; if one is missing FindChild
        // returns null and .gameObject throws, leaving the array partly filled.
        playerElement = new PlayerElements[3];

        for (int i = 0; i < 3; i++)
        {
            playerElement[i].root = transform.FindChild("Player" + i).gameObject;

            playerElement[i].lapParent = playerElement[i].root.transform.FindChild("Lap").gameObject;
            playerElement[i].positionParent = playerElement[i].root.transform.FindChild("Position").gameObject;
            playerElement[i].itemsParent = playerElement[i].root.transform.FindChild("Items").gameObject;
            playerElement[i].itemsParent.SetActive(false);
            playerElement[i].item = new GameObject[3];
            playerElement[i].shownFinalLap = false;
            playerElement[i].finalLap = playerElement[i].root.transform.FindChild("FinalLap").gameObject;
            playerElement[i].finalLap.SetActive(false);
            playerElement[i].finished = playerElement[i].root.transform.FindChild("Finished").gameObject;
            playerElement[i].raceOver = playerElement[i].root.transform.FindChild("RaceOver").gameObject;

            playerElement[i].Countdown = playerElement[i].root.transform.FindChild("Countdown").gameObject;
            playerElement[i].BackgroundBar = playerElement[i].Countdown.transform.FindChild("BackgroundBar").gameObject;

            playerElement[i].TimeBG = playerElement[i].root.transform.FindChild("TimeBG").gameObject;            
            playerElement[i].TimeLabel = playerElement[i].TimeBG.transform.FindChild("Time").gameObject;
            
            // Item children are numbered from 1: for j = 0 the lookup is Item1 and its sprite
            // child Item1Item, reset to the ItemBlock sprite and hidden until UpdateItems fills
            // it.
            for (int j = 0; j < 3; j++)
            {
                playerElement[i].item[j] = playerElement[i].itemsParent.transform.FindChild("Item" + (j + 1)).gameObject;
                playerElement[i].item[j].transform.FindChild("Item" + (j + 1) + "Item").GetComponent<UISprite>().spriteName = "ItemBlock";
                playerElement[i].item[j].SetActive(false);
            }
        }

        string[] characterNames = { "Rhino", "Flamingo", "Cat", "Croc", "Dog", "GuineaPig", "Baboon", "Pig", "Parrot", "Dragon" };

        // Character markers stay hidden until the countdown ends; UpdateCharacters positions them
        // per kart.
        charactersParent = transform.FindChild("Characters").gameObject;
        charactersParent.SetActive(false);
        character = new GameObject[10];        
    }

    public void OnButton(GameObject go)
    {
    }

    /// <summary>
    /// Only logs the button name; no action is taken.
    /// </summary>
    public void OnButton(string aButtonName)
    {
        Debug.Log("InterfacePanel OnButton received: " + aButtonName);
    }

    /// <summary>
    /// The flag is what stops Update calling this again; after the 2-second Destroy the finalLap
    /// object is gone, so a second call would act on a destroyed object.
    /// </summary>
    public void ShowFinalLap(int aPlayer)
    {
        playerElement[aPlayer].shownFinalLap = true;
        playerElement[aPlayer].finalLap.SetActive(true);
        GameObject.Destroy(playerElement[aPlayer].finalLap, 2f);
    }

//InterfacePanel
    public IEnumerator InterfacePanelSequence()
    {
        // Must be run as a coroutine. Timeline after it starts: red lights at 3, 4 and 5 seconds,
        // all green with the Go sound at 6, race start with music at 7, and the lap, position and
        // item widgets plus control buttons at 8.
        Data.pausingAllowed = false;
        // Slot range is tPlayerOne up to but not including tPlayers: single player covers slot 0
        // only, split screen covers slots 1 and 2.
        int tPlayers = 1;
        int tPlayerOne = 0;
        
        if (GameData.splitScreen)
        {
            tPlayers = 3;
            tPlayerOne = 1;
        }

        Scripts.interfaceScript.cinematicPanel.SetActive(false);
        GenericFunctionsScript.Fade("FromBlackToZeroIntoGame");

        // Waits one frame so the Background is still in place on the frame the fade begins.
        yield return 0;
                
        transform.Find("Background").gameObject.SetActive(false);
        
        yield return new WaitForSeconds(3f);

        countDown.SetActive(true);

        GameObject tBar = countDown.transform.FindChild("BackgroundBar").gameObject;

        Scripts.audioManager.PlaySFX("Interface/CountDown");

        for (int i = tPlayerOne; i < tPlayers; i++)
        {
            playerElement[i].root.SetActive(true);            
            playerElement[i].Countdown.SetActive(true);
            // Each light is a sprite child of BackgroundBar; swapping spriteName turns it red, and
            // the later block turns all three green.
            playerElement[i].BackgroundBar.transform.FindChild("Light1").GetComponent<UISprite>().spriteName = "CountDownLightRed";
        }

        yield return new WaitForSeconds(1f);

        Scripts.audioManager.PlaySFX("Interface/CountDown");

        for (int i = tPlayerOne; i < tPlayers; i++)
        {            
            playerElement[i].BackgroundBar.transform.FindChild("Light2").GetComponent<UISprite>().spriteName = "CountDownLightRed";
        }

        yield return new WaitForSeconds(1f);

        Scripts.audioManager.PlaySFX("Interface/CountDown");

        for (int i = tPlayerOne; i < tPlayers; i++)
        {            
            playerElement[i].BackgroundBar.transform.FindChild("Light3").GetComponent<UISprite>().spriteName = "CountDownLightRed";
        }

        yield return new WaitForSeconds(1f);

        for (int i = tPlayerOne; i < tPlayers; i++)
        {
            playerElement[i].BackgroundBar.transform.FindChild("Light1").GetComponent<UISprite>().spriteName = "CountDownLightGreen";
            playerElement[i].BackgroundBar.transform.FindChild("Light2").GetComponent<UISprite>().spriteName = "CountDownLightGreen";
            playerElement[i].BackgroundBar.transform.FindChild("Light3").GetComponent<UISprite>().spriteName = "CountDownLightGreen";
        }
            
        Scripts.audioManager.PlaySFX("Interface/CountDownGo");

        yield return new WaitForSeconds(1f);

        for (int i = tPlayerOne; i < tPlayers; i++)
        {
            playerElement[i].Countdown.SetActive(false);
        }


        // After the countdown the character markers, touch joystick and touch controls are
        // switched on together, and each active slot's race time appears.
        charactersParent.SetActive(true);

        GameData.ActivateEasyJoystick();
        touchControls.SetActive(true);

        for (int i = tPlayerOne; i < tPlayers; i++)
        {
            playerElement[i].TimeBG.SetActive(true);
        }

        // Removes the child named Fade(Clone) from the fade panel; if no such child exists Find
        // returns null and this line throws, which ends the coroutine before StartRace runs.
        GameObject.Destroy(Scripts.interfaceScript.fadePanel.transform.Find("Fade(Clone)").gameObject);
        Scripts.levelScript.StartRace();       
        Scripts.audioManager.PlayMusic("GameMusic", Data.Shared["Misc"].d["MusicVolume"].f, -1);

        yield return new WaitForSeconds(1f);
        brandingButton.SetActive(true);

        int iStart;
        int iEnd;

        // Same slot range as tPlayerOne and tPlayers above.
        if (GameData.splitScreen)
        {
            iStart = 1;
            iEnd = 3;
        }
        else
        {
            iStart = 0;
            iEnd = 1;
        }

        for (int i = iStart; i < iEnd; i++)
        {
            playerElement[i].root.SetActive(true);
            playerElement[i].lapParent.SetActive(true);
            playerElement[i].positionParent.SetActive(true);
            playerElement[i].itemsParent.SetActive(true);
        }

        controlButtons.SetActive(true);
    }
    

    //Update
    void Update()
    {
        // Nothing is redrawn until the level reports it has loaded.
        if (!Scripts.levelScript.levelLoaded)
        {
            return;
        }
        //call specific update functions.


        UpdateItems();
        UpdateCharacters();

        UpdatePosition();
        UpdateLap();
        UpdateTime();

        // Checks all three slots each frame; with raceLaps 3 a slot's banner appears on the frame
        // its lap count reaches 3, and shownFinalLap keeps it to once.
        for (int i = 0; i < 3; i++)
        {
            if (GameData.playerData[i].playerControllerLaps == GameData.raceLaps)
            {
                if (!playerElement[i].shownFinalLap)
                {
                    ShowFinalLap(i);
                }
            }
        }

        // Re-evaluated every frame so the icon follows Data.muteAllSound however it is changed.
        soundButtonSprite.spriteName = Data.muteAllSound ? "SoundOffBtn" : "SoundOnBtn";
    }

    public void UpdateLap()
    {
        for (int i = 0; i < 3; i++)
        {
            // Shows laps as count/total, for example "2/3"; all three slots are written even if
            // their roots are hidden.
            playerElement[i].lapParent.transform.FindChild("LapCounterLabel").GetComponent<UILabel>().text = GameData.playerData[i].playerControllerLaps + "/" + GameData.raceLaps;
        }
    }

    public void UpdateItems()
    {
        for (int i = 0; i < 3; i++)
        {
            for (int j = 0; j < 3; j++)
            {
                // Item slot j is shown only when the player holds more than j items: with 2 items,
                // Item1 and Item2 show and Item3 hides.
                if (GameData.playerData[i].playerControllerItems.Count > j)
                {
                    playerElement[i].item[j] = playerElement[i].itemsParent.gameObject.transform.FindChild("Item" + (j + 1)).gameObject;
                    // The sprite name is Item plus the item's name, such as ItemBalloon, with the
                    // amount taken from the matching index of playerControlleritemsCount.
                    playerElement[i].item[j].transform.FindChild("Item" + (j + 1) + "Item").GetComponent<UISprite>().spriteName =  "Item" + GameData.playerData[i].playerControllerItems[j];
                    playerElement[i].item[j].transform.FindChild("Item" + (j + 1) + "Amount").GetComponent<UILabel>().text = GameData.playerData[i].playerControlleritemsCount[j].ToString();
                    playerElement[i].item[j].SetActive(true);

                    // The amount label is visible only for Balloon items.
                    if (GameData.playerData[i].playerControllerItems[j] == "Balloon")
                    {
                        playerElement[i].item[j].transform.FindChild("Item" + (j + 1) + "Amount").gameObject.SetActive(true);
                    }
                    else
                    {
                        playerElement[i].item[j].transform.FindChild("Item" + (j + 1) + "Amount").gameObject.SetActive(false);
                    }
                }
                else
                {
                    playerElement[i].item[j].SetActive(false);
                }
            }
        }

        // The secondary fire button follows player slot 0's items alone, hiding when that list is
        // empty.
        if (GameData.playerData[0].playerControllerItems.Count == 0)
        {
            secondaryFireButton.SetActive(false);
        }
        else
        {
            secondaryFireButton.SetActive(true);
        }
    }

    public void UpdatePosition()
    {
        for (int i = 0; i < 3; i++)
        {
            // Total racers sprite, e.g. FontA8 when TrackData.kartList holds eight karts.
            playerElement[i].positionParent.transform.FindChild("TotalPositionsSprite").GetComponent<UISprite>().spriteName = "FontA" + TrackData.kartList.Count;

            // Positions 1 to 3 get a medal suffix: position 1 gives FontA1Gold, 2 FontA2Silver, 3
            // FontA3Bronze, and 5 plain FontA5.
            string tSpecialPosition = string.Empty;

            if (GameData.playerData[i].playerControllerRacePosition == 1)
            {
                tSpecialPosition = "Gold";
            }

            if (GameData.playerData[i].playerControllerRacePosition == 2)
            {
                tSpecialPosition = "Silver";
            }

            if (GameData.playerData[i].playerControllerRacePosition == 3)
            {
                tSpecialPosition = "Bronze";
            }

            playerElement[i].positionParent.transform.FindChild("PlayerPositionSprite").GetComponent<UISprite>().spriteName = "FontA" + GameData.playerData[i].playerControllerRacePosition + tSpecialPosition;
        }
    }

    public void UpdateCharacters()
    {
        // Each kart's marker is a child of charactersParent named after its character; a missing
        // child makes FindChild return null and the next line throw.
        foreach (KartScript kart in TrackData.kartList)
        {
            string characterName = kart.controller.controllerCharacter;
            int position = kart.controller.racePosition;

            GameObject character = charactersParent.gameObject.transform.FindChild(characterName).gameObject;
            GameObject characterPlayerSprite = character.gameObject.transform.FindChild("PlayerSprite").gameObject;

            Vector3 tPos = new Vector3();
            // Target y is 280 minus 80 per place, so place 2 sits at y 120; places below 4 sit at
            // x -415 and others at x -800.
            if (position < 4)
            {
                tPos = new Vector3(-415f, 280f - (position * 80f), 0f);
            }
            else
            {
                tPos = new Vector3(-800f, 280f - (position * 80f), 0f);
            }
            // Moves a quarter of the remaining distance each frame, so markers ease toward their
            // targets at a speed that depends on frame rate.
            character.transform.localPosition = Vector3.Lerp(character.transform.localPosition, tPos, 0.25f);

            // The player sprite is hidden first and then reapplied; if one character matches both
            // players in split screen, the later P2 check wins.
            characterPlayerSprite.SetActive(false);
            if (characterName == Data.kartPlayerOne)
            {
                characterPlayerSprite.GetComponent<UISprite>().spriteName = "P1Small";
                characterPlayerSprite.SetActive(true);
            }

            if (characterName == Data.kartPlayerTwo && GameData.splitScreen)
            {
                characterPlayerSprite.GetComponent<UISprite>().spriteName = "P2Small";
                characterPlayerSprite.SetActive(true);
            }
        }
    }

    public void UpdateCheckpointTime()
    {
        // Counts down only while the timer is non-negative; once it drops below zero every further
        // call hides the message again.
        if (pCheckpointDisplayTime >= 0f)
        {
            pCheckpointDisplayTime -= Time.deltaTime;
        }

        if (pCheckpointDisplayTime < 0f)
        {
            checkpointTimeMessage.SetActive(false);
        }
    }


    public void UpdateCountDown(int index)
    {
    }

    /// <summary>
    /// Activates both overlays if needed and restarts their tweens from the beginning, so repeated
    /// calls replay the flash rather than continue it.
    /// </summary>
    public void NitroWarning()
    {
        if (!endFill.activeSelf)
        {
            endFill.SetActive(true);
        }

        if (!hitOverlay.activeSelf)
        {
            hitOverlay.SetActive(true);
        }

        endFillTween.enabled = true;
        endFillTween.ResetToBeginning();
        endFillTween.PlayForward();

        hitOverlayTween.enabled = true;
        hitOverlayTween.ResetToBeginning();
        hitOverlayTween.PlayForward();
    }

    public void UpdateNitroBar()
    {
        nitroMeterFill.fillAmount = GameData.nitroPercentage;
    }

    public void UpdateSpeedometer()
    {
        // Factor is speed times 0.0027: speed 200 gives 0.54 and z = 89.9 - 0.54 * 269.8, about
        // -55.8; Vector3.Lerp clamps the factor to 1, so speeds above roughly 370 pin the needle
        // at -179.9.
        currentRotationFloat = GameData.carSpeed * 0.002f * 1.35f;
        speedometerNeedleBase.transform.eulerAngles = Vector3.Lerp(startRotation, endRotation, currentRotationFloat);
    }

    public void UpdateTime()
    {
        for (int i = 0; i < 3; i++)
        {
            // Race time formatted by ConvertTimeToStringMSS for each of the three slots.
            playerElement[i].TimeLabel.GetComponent<UILabel>().text = GenericFunctionsScript.ConvertTimeToStringMSS(GameData.playerData[i].playerControllerRaceTime);
        }
    }

    public void UpdateScore()
    {
    }

    public void ShowCheckpointTime(string tTime)
    {
        // Shown for 3 seconds, counted down by UpdateCheckpointTime.
        pCheckpointDisplayTime = 3f;
        checkpointTimeMessage.SetActive(true);
        checkpointTimeMessage.transform.FindChild("CheckPointTime").GetComponent<UILabel>().color = Color.white;

        // Colour follows the first character: "-0.52" is shown green, "+1.10" red, anything else
        // white; an empty string makes Substring throw.
        if (tTime.Substring(0,1) == "-")
        {
            checkpointTimeMessage.transform.FindChild("CheckPointTime").GetComponent<UILabel>().color = Color.green;
        }

        if (tTime.Substring(0, 1) == "+")
        {
            checkpointTimeMessage.transform.FindChild("CheckPointTime").GetComponent<UILabel>().color = Color.red;
        }

        checkpointTimeMessage.transform.FindChild("CheckPointTime").GetComponent<UILabel>().text = tTime;
    }


    public void WrongWay()
    {
         wrongWay.SetActive(true);
         // Alpha is forced to 1 and the tween restarted so each call replays the fade from fully
         // visible.
         wrongWay.GetComponent<UIWidget>().alpha = 1f;
         wrongWay.GetComponent<TweenAlpha>().ResetToBeginning();
         wrongWay.GetComponent<TweenAlpha>().PlayForward();
    }

    public void PickUp(string pickUp)
    {
        // Score 0 means no description line is shown.
        PickUp(pickUp,0);
    }

    public void PickUp(string pickUpName, int score)
    {
        Debug.Log("PickUp called: " + pickUpName + ", score: " + score);
        GameObject tObject = pickUpPrefab;
        string tTag = "PickUpDynamic";
        bool spawn = true;
        float tCleanUp = 3f;
        string headerText = "HeaderText";
        string descriptionText = "DescriptionText";

        // When the localized text comes back equal to the key itself, it is treated as missing and
        // the header is left blank.
        headerText = Localization.Get(pickUpName + "HeaderText");

        if (score == 0)
        {
            descriptionText = string.Empty;
        }
        else
        {
            // For score 120 the description reads 120 followed by a space and the localized
            // distance unit.
            descriptionText = score + " " + Localization.Get("DistanceUnitText");
        }

        if (headerText == pickUpName + "HeaderText")
        {
            headerText = string.Empty;
        }

        if (descriptionText == pickUpName + "DescriptionText")
        {
            descriptionText = string.Empty;
        }

        string icon = "None";
        string voiceClip = "None";
        string sfxClip = "None";
        GameObject pickUpInstance;
        Transform pickUpInstanceTransform;
        Color headerColor = new Color(0.9f, 0.9f, 0.9f, 1f);
        Color headerEffectColor = new Color(0.1f, 0.1f, 0.1f, 255f);
        Color descriptionColor = new Color(0.9f, 0.9f, 0.9f, 1f);
        Color descriptionEffectColor = new Color(0.1f, 0.1f, 0.1f, 255f);
        float scale = 1f;

        // The switch has only a default branch, so every pick-up uses white text with a black
        // effect colour, replacing the values set above.
        switch (pickUpName)
        {
            default:
                headerColor = Color.white;
                headerEffectColor = Color.black;
                descriptionColor = Color.white;
                descriptionEffectColor = Color.black;
                break;
        }

        // Right is tested after Left, so a name containing both gets the Right icon.
        if (pickUpName.Contains("Left")) { icon = "Left"; }
        if (pickUpName.Contains("Right")) { icon = "Right"; }

        // Nitro scores under 50 suppress the popup and scores over 500 add a voice line; Drift
        // uses 10 and 100. With Nitro at 300 the popup spawns silently. Drift is tested later, so
        // its voice line wins when a name matches both.
        if (pickUpName.Contains("Nitro") && score < 50)
        {
            spawn = false;
        }
        else if (pickUpName.Contains("Nitro") && score > 500)
        {
            voiceClip = "PaceNotes/NicelyDone";
        }

        if (pickUpName.Contains("Drift") && score < 10)
        {
            spawn = false;
        }
        else if (pickUpName.Contains("Drift") && score > 100)
        {
            voiceClip = "PaceNotes/Great";
        }

        // Voice and effect clips play even when pickUps is inactive and no popup is shown.
        if (voiceClip != "None")
        {
            Scripts.audioManager.PlaySFX(voiceClip);
        }

        if (sfxClip != "None")
        {
            Scripts.audioManager.PlaySFX(sfxClip);
        }

        if (spawn && pickUps.gameObject.activeSelf)
        {
            // Existing objects tagged PickUpDynamic are destroyed before the new popup is made;
            // Unity defers Destroy to the end of the frame.
            GameObject[] tList = GameObject.FindGameObjectsWithTag(tTag);

            foreach (GameObject tOldPickUp in tList) { Destroy(tOldPickUp); }

            pickUpInstance = Instantiate(tObject, transform.position, transform.rotation) as GameObject;
            pickUpInstanceTransform = pickUpInstance.GetComponent<Transform>();
            // Parented under pickUps and reset to its local origin, so it appears at the pickUps
            // container regardless of where this panel sits; AutoDestruct receives the 3-second
            // lifetime.
            pickUpInstanceTransform.parent = pickUps.transform;
            pickUpInstance.transform.localPosition = new Vector3(0f, 0f, 0f);
            pickUpInstance.transform.localScale = new Vector3(scale, scale, scale);
            pickUpInstance.GetComponent<AutoDestruct>().time = tCleanUp;


            UILabel tHeader = pickUpInstance.transform.Find("Header").GetComponent<UILabel>();
            tHeader.text = headerText;
            tHeader.color = headerColor;
            tHeader.effectColor = headerEffectColor;

            UILabel tDescription = pickUpInstance.transform.Find("Description").GetComponent<UILabel>();
            tDescription.text = descriptionText;
            tDescription.color = descriptionColor;
            tDescription.effectColor = descriptionEffectColor;

            // Names without Left or Right leave icon as None, which hides the Icon child.
            if (icon == "None")
            {
                pickUpInstance.transform.Find("Icon").gameObject.SetActive(false);
            }
            else
            {
                pickUpInstance.transform.Find("Icon").GetComponent<UISprite>().spriteName = icon;
            }
        }
    }
}
