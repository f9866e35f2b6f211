/*
 * Puts the attached renderer's material into render queue queueDepth once at Start, and again
 * after every frame's updates when updateEveryFrame is set.
 */
using UnityEngine;

public class TransparencyQueueFix : MonoBehaviour
{

    public int queueDepth;
    public bool updateEveryFrame;
	// Use this for initialization
	void Start ()
    {
        GetComponent<Renderer>().material.renderQueue = queueDepth;
    }
	
	// Update is called once per frame
	void LateUpdate ()
    {
        if (updateEveryFrame)
            GetComponent<Renderer>().material.renderQueue = queueDepth;
    }
}
