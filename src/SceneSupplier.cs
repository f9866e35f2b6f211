/*
 * Exposes the name of the currently loaded scene as a static property.
 */
using UnityEngine;

public class SceneSupplier : MonoBehaviour {
	
	public static string currentScene {
		get {
			return Application.loadedLevelName;
		}
	}
}
