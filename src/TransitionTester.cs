using UnityEngine;

public class TransitionTester : MonoBehaviour 
{
	CoreCameraValues values;
	// Use this for initialization
	void Start () 
	{
	
	}
	
	// Update is called once per frame
	void Update () 
	{

	}
}
