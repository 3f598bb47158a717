/*
 * Builds a race. SetupTrack initialises TrackData from the track's path prefab and spawns eight
 * karts at StartPos001 to StartPos008. It then adds physics to dynamic props, sets up skybox
 * cameras, and initialises items, pickups and kart shadow planes. Karts come from a fixed roster
 * of nine. The players' characters are removed, one random other is dropped, and the players are
 * appended, so they take the last start positions. SetupCar decides between player one, player two
 * and AI by comparing the character with the Data fields, and player karts set up their cameras.
 */
using UnityEngine;
using System.Collections.Generic;

public class TrackManager
{
	
    public TrackManager()
    {
		
    }

    void Start()
    {
        Scripts.trackManager = this;
    }

    public static void SetupTrack(string aTrack)
    {
        Debug.Log("TrackManager - Setup " + aTrack);
        // 1 track
        var trackPathObject = GameObject.Find(aTrack + "Path_Prefab");
        // Without a path prefab, TrackData is left uninitialised and kart setup still proceeds.
        if (trackPathObject != null)
        {
		    TrackData.trackPath = trackPathObject.GetComponent<MegaShape>();

            TrackData.Initialize();
        }

        // 2 is setting with karts

        // All karts
        var allKarts = new List<string>(new[] { "Rhino", "Flamingo",
                                                "Cat", "Croc",
                                                "Dog", "GuineaPig", 
                                                "Baboon", "Pig", "Parrot"});

        // Removing both players leaves 7 names. Random.Range(0, 7) with integers picks index 0..6,
        // leaving 6, and appending the two players makes 8, so they start at StartPos007 and
        // StartPos008.
        if (GameData.splitScreen)
        {
            allKarts.Remove(Data.kartPlayerOne);
            allKarts.Remove(Data.kartPlayerTwo);
            allKarts.RemoveAt(Random.Range(0, 7));
            allKarts.Add(Data.kartPlayerOne);
            allKarts.Add(Data.kartPlayerTwo);
            // i runs 1..8, and appending it after "StartPos00" gives StartPos001 to StartPos008.
            for (int i = 1; i < 9; i++)
            {
                var startPos = GameObject.Find("StartPos00" + i);
                var kart = SetupCar("Kart", allKarts[i - 1]);
                
                // Parenting, zeroing and unparenting copy the start marker's world position and
                // rotation onto the kart.
                kart.transform.parent = startPos.transform;
                kart.transform.localPosition = Vector3.zero;
                kart.transform.localRotation = Quaternion.identity;
                kart.transform.parent = null;
                
                RaycastHit hitInfo;

                // After unparenting, localPosition equals the world position. The mask limits the
                // cast to layer 12, and a hit within 50 units below snaps the kart's height to the
                // ground.
                if (Physics.Raycast(kart.transform.localPosition, Vector3.down, out hitInfo, 50.0f, 1 << 12))
                {
                    kart.transform.position = new Vector3(kart.transform.position.x, hitInfo.point.y, kart.transform.position.z);
                }
            }
        }
        else
        {
            // Removing the player leaves 8 names and Random.Range(0, 8) drops one, leaving 7. The
            // appended player then starts at StartPos008.
            allKarts.Remove(Data.kartPlayerOne);
            allKarts.RemoveAt(Random.Range(0, 8));
            allKarts.Add(Data.kartPlayerOne);
            for (int i = 1; i < 9; i++)
            {
                var startPos = GameObject.Find("StartPos00" + i);
                var kart = SetupCar("Kart", allKarts[i - 1]);
                
                kart.transform.parent = startPos.transform;
                kart.transform.localPosition = Vector3.zero;
                kart.transform.localRotation = Quaternion.identity;
                kart.transform.parent = null;
                
                RaycastHit hitInfo;

                if (Physics.Raycast(kart.transform.localPosition, Vector3.down, out hitInfo, 50.0f, 1 << 12))
                {
                    kart.transform.position = new Vector3(kart.transform.position.x, hitInfo.point.y, kart.transform.position.z);
                }
            }
        }
        // Dynamics

        SetupDynamicObjects();
		
		// Skybox
		SetupSkybox(aTrack);

        ItemManager.Initialize();

        PickupsManager.Initialize();

        ToggleKartShadowPlanes();
    }


    /// <summary>
    /// Returns without any skybox camera when the track has no skybox prefab. The skybox is moved
    /// to the Skybox layer and rendered by a separate camera. The player camera gets depth 2 and
    /// clears only depth, so it draws over that camera's image.
    /// </summary>
    private static void SetupSkybox(string aTrack)
    {
        var trackSkyboxObject = GameObject.Find(aTrack + "Skybox_Prefab");
        if (trackSkyboxObject == null) return;
        TrackData.skyboxCamera = Loader.LoadGameObject("Shared", "Cameras/SkyboxCamera");
        var activeCam = CameraManager.GetActiveCamera();
        trackSkyboxObject.SetLayerRecursively(LayerMask.NameToLayer("Skybox"));
        TrackData.skyboxCamera.GetComponent<SkyBoxScript>().LinkToCamera(activeCam.camera);

        activeCam.camera.depth = 2;
        activeCam.camera.clearFlags = CameraClearFlags.Depth;

        if (GameData.splitScreen)
        {
            Debug.Log("Setup Skybox Camera for Player Two");
            CameraManager.cameraList[1].camera.depth = 2;
            CameraManager.cameraList[1].camera.clearFlags = CameraClearFlags.Depth;
            // Player two gets its own skybox camera linked to the second view, but that camera
            // starts disabled.
            TrackData.extraSkyboxCamera = Loader.LoadGameObject("Shared", "Cameras/SkyboxCamera");
            TrackData.extraSkyboxCamera.GetComponent<SkyBoxScript>().LinkToCamera(CameraManager.cameraList[1].camera);
            TrackData.extraSkyboxCamera.camera.enabled = false;
        }
    }
	
	/// <summary>
	/// Loads the kart prefab, gives it a 2000 mass and a KartScript, and names it "Kart" plus the
	/// character. Player one uses index 1 in split screen and 0 otherwise. Player two uses index 2
	/// with a newly added camera. Every other character is built as AI with index 0.
	/// </summary>
	public static GameObject SetupCar(string aCar, string aCharacter)
	{
        var car = Loader.LoadGameObject("Shared", "Karts/" + aCar + "_Prefab");
        car.transform.position = new Vector3(0, 0, 0);
        car.AddComponent<Rigidbody>().mass = 2000.0f;
        car.AddComponent<KartScript>();
		


        if (aCharacter == Data.kartPlayerOne)
        {
            Debug.Log("Build Player One");
            car.name = "Kart" + aCharacter;
            if (GameData.splitScreen)
                car.GetComponent<KartScript>().Initialize(aCharacter, "Player", 1);
            else
                car.GetComponent<KartScript>().Initialize(aCharacter, "Player", 0);
            if (GameData.splitScreen)
                CameraManager.GetActiveCamera().GetComponent<CameraScript>().SetupCamera(car, "Kart", 1);
            else
                CameraManager.GetActiveCamera().GetComponent<CameraScript>().SetupCamera(car, "Kart", 0);
		    return car;
        }

        // Outside split screen, a character equal to kartPlayerTwo falls through and is built as
        // AI.
        if (aCharacter == Data.kartPlayerTwo && GameData.splitScreen)
        {
            Debug.Log("Build Player Two");
            car.name = "Kart" + aCharacter;
            car.GetComponent<KartScript>().Initialize(aCharacter, "Player", 2);
            // The camera must be added before cameraList[1] is read on the next line.
            CameraManager.AddCamera();
            CameraManager.cameraList[1].GetComponent<CameraScript>().SetupCamera(car, "Kart", 2);
            return car;
        }
        Debug.Log("Build AI Player");
        car.name = "Kart" + aCharacter;
        car.GetComponent<KartScript>().Initialize(aCharacter, "AI", 0);
        return car;
	}
	
	
	
	/// <summary>
	/// Only direct children of the track prefab whose names contain "Dynamic" become physics props.
	/// Each gets a box collider and a rigidbody with mass 10, angular drag 10 and continuous
	/// collision, plus ApplyFriction.
	/// </summary>
	public static void SetupDynamicObjects()
	{
		GameObject trackPrefabObject = GameObject.Find(Data.track + "_Prefab");
		Transform trackPrefab = trackPrefabObject != null ? trackPrefabObject.transform : null;
		
		if (trackPrefab != null)
		{
			foreach(Transform child in trackPrefab)
			{
				var name = child.name;
				if (name.Contains ("Dynamic"))
				{
					child.gameObject.AddComponent<BoxCollider>();
					child.gameObject.AddComponent<Rigidbody>();
					child.gameObject.rigidbody.mass = 10.0f;
					child.gameObject.rigidbody.angularDrag = 10.0f;
					child.gameObject.rigidbody.interpolation = RigidbodyInterpolation.Interpolate;
					child.gameObject.rigidbody.collisionDetectionMode = CollisionDetectionMode.Continuous;
					child.gameObject.AddComponent<ApplyFriction>();
				}
			}
		}
	}

    /// <summary>
    /// Does nothing with no karts or in the Menu scene. Otherwise highDetails true disables each
    /// kart's shadow plane and false enables it.
    /// </summary>
    public static void ToggleKartShadowPlanes()
    {
        if (TrackData.kartList == null)
            return;
        if (TrackData.kartList.Count <= 0)
            return;
        if (Data.scene == "Menu")
            return;
        foreach (var kart in TrackData.kartList)
        {
            if (Data.highDetails)
            {
                kart.DisableKartShadowPlane();
            }
            else
            {
                kart.EnableKartShadowPlane();
            }
        }
    }
}
