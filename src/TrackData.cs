/*
 * Holds static race-track state shared across the game: the spline path, sampled waypoints with
 * wall distances, lists of karts, blocks and cameras, and helper objects. trackPath must be
 * assigned before Initialize. Initialize resets the lists, samples the spline every trackStep
 * units and measures the track width at each sample with raycasts. It then collects intro and TV
 * cameras from the track's dummy children and attaches vent effects and texture scrolling to scene
 * objects by name. Calling Initialize again replaces the lists and creates new helper objects.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class TrackData
{
	// Splines
    public static MegaShape trackPath = null;
	
	// distances from waypoint to walls
    public struct Waypoint
    {
        public float leftWidth;
        public float rightWidth;
        /// <summary>
        /// Fraction of the spline's length in 0..1 where this waypoint sits.
        /// </summary>
        public float alpha;
    };

	public static List<Waypoint> trackWaypoints = null;

	// kart and block lists
    public static List<KartScript> kartList = null;
	public static List<ItemBlock> blockList = null;
	
    public static List<GameObject> introCameraList = null;
	public static List<GameObject> tvCameraList = null;
	public static List<GameObject> tvCameraDummyList = null;
	public static int tvHighestStartWP = 0;				// frame to switch to intro camera when lap starts again
	public static GameObject tvCameraLastInLap = null;	// last active intro camera in lap
	
    public static GameObject skyboxCamera = null;
    
	public static float trackLength = 0.0f;

    /// <summary>
    /// Spacing in track units between sampled waypoints.
    /// </summary>
    public static int trackStep = 10;
    public static float trackAIBorder = 0.8f; // how close the ai can take the corner

    public static float trackFirstWaypointAlpha = 0.0f;
    public static float trackLastWaypointAlpha = 0.0f;

    public static float startFinishProgression = 0.0f;

    // internal
    private static float pTrackProgression = 0.0f;
    /// <summary>
    /// These receive the nearest-point results from FindNearestPointWorld at the end of Initialize.
    /// </summary>
    private static int pSplineKnot = 0;
    private static Vector3 pSplineTangent = Vector3.zero;
    private static bool pDebug = true;
	
	
	public static GameObject kartAlignHelpers = null;
	public static GameObject kartSkidMarks = null;
	
	public static float introCameraAnimationDuration = 0.0f;
	
	public static GameObject extraSkyboxCamera = null;
	
	public static void Initialize()
	{
        trackWaypoints = new List<Waypoint>();
        kartList = new List<KartScript>();
        blockList = new List<ItemBlock>();
        introCameraList = new List<GameObject>();
		tvCameraList = new List<GameObject>();
		tvCameraDummyList = new List<GameObject>();

        kartAlignHelpers = new GameObject();
        kartAlignHelpers.name = "KartAlignHelpers";
		
        kartSkidMarks = new GameObject();
        kartSkidMarks.name = "KartSkidMarks";

        var lenght = trackPath.GetCurveLength(0);

        // Truncation drops the remainder. A length of 1234 gives 123 waypoints, the last at alpha
        // 1230/1234, about 0.997. The loop starts at 1, so no waypoint sits at alpha 0.
        var waypointsCount = (int)(lenght / trackStep);

        trackLength = lenght;

        if (pDebug)
            Debug.Log("Length = " + lenght);

        if (pDebug)
            Debug.Log("Waypoints to be made: " + waypointsCount);
        
        
        for (int i = 1; i <= waypointsCount; i++)
		{
            var distance = (i * trackStep) / lenght;

			// The interpolated point is offset by the path's position to place it in the world.
			// point01 lies 0.001 further along the curve and serves as the look target, so the
			// marker faces along the track.
			Vector3 point = trackPath.InterpCurve3D(0, distance, true) + trackPath.transform.position;
			Vector3 point01 = trackPath.InterpCurve3D(0, distance + 0.001f, true) + trackPath.transform.position;

            if (i == 1)
                trackFirstWaypointAlpha = distance;

            if (i == waypointsCount)
                trackLastWaypointAlpha = distance;

            var upPoint = new Vector3();
            var rightPoint = new Vector3();
            var leftPoint = new Vector3();

            RaycastHit rayHit;

            // Casts down from one unit above the spline for up to 10 units. upPoint is raised 4
            // units along the ground normal and becomes the origin of the side casts.
            if (Physics.Raycast(point + Vector3.up, Vector3.down, out rayHit, 10))
            {
                upPoint = point + rayHit.normal * 4;
                if (pDebug)
                    Debug.DrawLine(point, upPoint, Color.green, 10000);
            } 

            // The cube is an oriented frame whose right axis gives the side-cast directions. Its
            // collider is disabled so that the casts can't hit the cube itself.
            GameObject wayMarker = GameObject.CreatePrimitive(PrimitiveType.Cube);
            wayMarker.name = "Waypoint" + i;
            wayMarker.transform.position = point;
            wayMarker.transform.LookAt(point01, rayHit.normal);
            wayMarker.transform.parent = trackPath.gameObject.transform;
            wayMarker.gameObject.collider.enabled = false;

            // Right and left casts reach up to 1000 units, and the distance from upPoint to each
            // hit becomes that side's width.
            if (Physics.Raycast(upPoint, wayMarker.transform.right, out rayHit, 1000))
            {
                rightPoint = rayHit.point;
                if (pDebug)
                    Debug.DrawLine(upPoint, rayHit.point, Color.red, 10000);
            }

            if (Physics.Raycast(upPoint, -wayMarker.transform.right, out rayHit, 1000))
            {
                leftPoint = rayHit.point;
                if (pDebug)
                    Debug.DrawLine(upPoint, rayHit.point, Color.blue, 10000);
            }

            Waypoint waypoint = new Waypoint 
            {
                rightWidth = Vector3.Distance(upPoint, rightPoint),
                leftWidth = Vector3.Distance(upPoint, leftPoint),
                alpha = distance
            };		

            // The marker stays as an invisible child of the path object.
            wayMarker.GetComponent<MeshRenderer>().enabled = false;

            trackWaypoints.Add(waypoint);
        }
		
		// Track Progression
        trackPath.FindNearestPointWorld(Vector3.zero, 
                                     10,
                                     ref pSplineKnot, 
                                     ref pSplineTangent, 
                                     ref pTrackProgression);

        // This removal comes after the width raycasts, so those casts still see the object.
        // Destroy takes effect at the end of the frame.
        UnityEngine.Object.Destroy(GameObject.Find("InvisibleWallAI"));

		GameObject dummiesObject = GameObject.Find(Data.track + "Dummies_Prefab");
		Transform dummies = dummiesObject != null ? dummiesObject.transform : null;
		
		if (dummies != null)
		{
			if (dummies.gameObject.GetComponent<Animation>() != null)
			{
				// The animation must contain a clip named after the track plus "Dummies";
				// otherwise the indexer gives null and the length lookup throws.
				introCameraAnimationDuration = dummies.gameObject.animation[Data.track + "Dummies"].length;
			}
			
			foreach(Transform child in dummies)
			{
				var name = child.name;
				// The name checks are independent, so a child named with both CameraAnimation and
				// CameraTV joins both lists. Only direct children are scanned.
				if (name.Contains ("CameraAnimation"))
				{
					introCameraList.Add(child.gameObject);
				}
				
				// New v.1.1.2 - TV Lap Animation :D
				if (name.Contains("CameraTV"))
				{
					if (name.Contains("Dummy"))
					{
						tvCameraDummyList.Add(child.gameObject);
					}
					else
					{
						tvCameraList.Add(child.gameObject);
					}
				}
			}
		}
        // Add Vents Particle Effects
        var allObjects = (GameObject[])UnityEngine.Object.FindObjectsOfType(typeof(GameObject));
        // The array is taken before any vent is loaded, so spawned vent prefabs are not visited. A
        // name containing both Vent_ and Turbo gets both treatments.
        foreach(var item in allObjects)
        {
            if (item.name.Contains("Vent_"))
            {
                var vent = Loader.LoadGameObject("Shared", "Effects/Vent_Prefab");
                var script = vent.AddComponent<ItemVent>();
                script.Initialize(item.transform.position);
            }

            if (item.name.Contains("Turbo"))
            {
                item.AddComponent<TextureScrollScript>();
            }

        }

	}
}
