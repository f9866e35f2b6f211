/*
 * Number keys 0 to 6 play the camera transition of the matching assigned field t0 to t6. Awake
 * publishes this component as the static instance, a later Awake overwrites it, and OnDestroy
 * clears it.
 */
using UnityEngine;

public class TransitionStarter : MonoBehaviour 
{
	public static TransitionStarter instance;
	void Awake()
	{
		instance = this;
	}
	
	void OnDestroy()
	{
		instance = null;
	}

	public CoreCameraTransitionInstance 
		t0, t1, t2, t3, t4, t5, t6	
		;

	void Start () 
	{

	}

	void Update ()
	{
		if(Input.GetKeyDown(KeyCode.Alpha0))t0.coreCameraTransition.Play();
		if(Input.GetKeyDown(KeyCode.Alpha1))t1.coreCameraTransition.Play();
		if(Input.GetKeyDown(KeyCode.Alpha2))t2.coreCameraTransition.Play();
		if(Input.GetKeyDown(KeyCode.Alpha3))t3.coreCameraTransition.Play();
		if(Input.GetKeyDown(KeyCode.Alpha4))t4.coreCameraTransition.Play();
		if(Input.GetKeyDown(KeyCode.Alpha5))t5.coreCameraTransition.Play();
		if(Input.GetKeyDown(KeyCode.Alpha6))t6.coreCameraTransition.Play();
	}
}
