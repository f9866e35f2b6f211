/*
 * Each frame, copies far clip plane, field of view and culling mask onto the shared CoreCamera's
 * Camera when one exists; a mask of -1 sets every layer bit.
 */
using UnityEngine;

public class CoreCameraSetter : MonoBehaviour 
{
	public float farClipPlane		= 1000.0f;
	public float fieldOfView		= 60.0f;
	public int cullingMask			= -1;

	// Update is called once per frame
	void Update () 
	{
		if(CoreCamera.instance != null)
		{
			Camera cam = CoreCamera.instance.GetComponent<Camera>();
			cam.farClipPlane	= farClipPlane;
			cam.fieldOfView		= fieldOfView;
			cam.cullingMask		= cullingMask;
		}
	}
}
