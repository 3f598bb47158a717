/*
 * Drives a skybox camera that draws only its own layer, at depth -2 so it renders before the
 * others. Each LateUpdate copies the linked camera's rotation and field of view, so LinkToCamera
 * must run before the first frame.
 */
using UnityEngine;

[RequireComponent(typeof(Camera))]
public class SkyBoxScript : MonoBehaviour
{
	private Camera pLinkedToCamera;

	private void Awake()
	{
		gameObject.layer = GameData.skyboxLayer;
		this.camera.cullingMask = 1 << gameObject.layer;
		this.camera.depth = -2;
		this.camera.nearClipPlane  = 1;
		this.camera.farClipPlane = 100;
	}
	

	private void LateUpdate()
	{
		transform.rotation = pLinkedToCamera.transform.rotation;
		if (!Mathf.Approximately(this.camera.fieldOfView, pLinkedToCamera.fieldOfView))
		{
			this.camera.fieldOfView = pLinkedToCamera.fieldOfView;
		}
	}

	public void LinkToCamera(Camera aCamera)
	{
		pLinkedToCamera = aCamera;
		this.camera.fieldOfView = aCamera.fieldOfView;
	}
}
