/*
 * Base class for per-scene controllers that keeps every live controller in a static list, so a
 * scene state or event can be sent to all of them at once. The first controller to start sets the
 * initial global state and may add the thumbnail creator.
 */
using UnityEngine;
using System.Collections.Generic;

public class CoreSceneController : MonoBehaviour {
	private static List <CoreSceneController> activeControllers = new List<CoreSceneController>();

	/// <summary>
	/// Static, so the first-start work runs once per play session rather than once per scene.
	/// </summary>
	private static bool firstStart = true;

	private static string _currentState;
	public static string currentState { get { return _currentState; } }

	public GameObject linkedUIObject;

	protected virtual void Awake ()  {
		if (!activeControllers.Contains (this)) {
			activeControllers.Add (this);
		}
	}
	
	protected virtual void Start () {
		if (firstStart) {
			// Uses the state of the scene the manager has worked out; if none has been worked out
			// yet, it falls back to the null state.
			if (CoreSceneManager.currentSceneEstimated)	SetGlobalState (CoreSceneManager.currentScene.stateName);
			else SetGlobalState (null);

            if (CoreSceneManager.autoCreateThumbnails && CoreSceneThumbnailCreator.instance == null) CoreBase.instance.gameObject.AddComponent <CoreSceneThumbnailCreator>(); 

			firstStart = false;
		}
	}

	/// <summary>
	/// Also destroys the linked UI object, so the two are removed together.
	/// </summary>
	protected virtual void OnDestroy () {
		activeControllers.Remove (this);
		CoreCamera.instance.Reset();
		Destroy (gameObject);
		if (linkedUIObject != null) Destroy (linkedUIObject);
	}

	/// <summary>
	/// Stores the state first, so handlers of the scene-state event can already read the new
	/// currentState. Controllers are told with setImmediate false.
	/// </summary>
	public static void SetGlobalState (string stateName) {
		_currentState = stateName;
		for (int i =  0; i < activeControllers.Count; i++) {
			activeControllers [i].SetState (stateName, false);
		}
		CoreEventSystem.DispatchEvent (new CoreSceneEvent (CoreSceneEvent.STATE_CHANGE));
	}

	public static void TriggerGlobalEvent (string eventName) {
		for (int i = 0; i < activeControllers.Count; i++) {
			activeControllers [i].TriggerEvent (eventName);
		}
	}

	/// <summary>
	/// Overridden by subclasses; the base versions do nothing.
	/// </summary>
	public virtual void SetState (string stateName, bool setImmediate) {}
	
	public virtual void TriggerEvent (string eventName) {}
}
