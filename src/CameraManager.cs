/*
 * Keeps a static list of camera objects: AddCamera loads a camera prefab or makes a bare object if
 * loading returns null, attaches a CameraScript numbered by list position, and records the first
 * one as activeCamera. The other calls find cameras by list index, and Reset destroys them all.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class CameraManager
{
	static public List<GameObject> cameraList = new List<GameObject>();
	static public GameObject activeCamera = null;

	//--------------------------
	static public GameObject AddCamera() {
		// Numbering starts at 1, so the second camera gets 2, which Initialize uses to hide it
		// outside split screen.
		int camNum = cameraList.Count + 1;

		GameObject newCamera = Loader.LoadGameObject("Shared", "Cameras/DefaultCameraHQ");
		if (newCamera == null) {
			newCamera = new GameObject();
		}
		newCamera.AddComponent<CameraScript>().Initialize(camNum);

		if (camNum == 1) {
			activeCamera = newCamera;
		}

		cameraList.Add(newCamera);
		return newCamera;
	}

	//--------------------------
	static public GameObject GetActiveCamera() {
		GameObject match = null;

		for (int i = 0; i < cameraList.Count; i++) {
			match = cameraList[i];
			if (match.activeSelf) {
				return match;
			}
		}
		// With no active camera, the last one in the list is returned, or null if the list is
		// empty.
		return match;
	}

	//--------------------------
	static public void UpdateCameraTarget(string aTarget) {
		GameObject cam = cameraList[0];
		CameraScript camScr = cam.GetComponent<CameraScript>();
		camScr.target = GameObject.Find(aTarget).gameObject;
	}

	//------------------------------------
	static public void ShakeCamera(float anAmount, int aPlayer) {
		if (GameData.splitScreen) {
			// Player numbers start at 1, so player 2 uses index 1.
			cameraList[aPlayer - 1].GetComponent<CameraScript>().ShakeCamera(anAmount);
		}
		else {
			cameraList[0].GetComponent<CameraScript>().ShakeCamera(anAmount);
		}
	}

	//------------
	static public void Reset() {
		foreach (GameObject g in cameraList) {
			UnityEngine.Object.Destroy(g);
		}
		cameraList = new List<GameObject>();
	}
}
