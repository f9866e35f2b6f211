using UnityEngine;

public class SceneSupplier : MonoBehaviour {
	
	public static string currentScene {
		get {
			string level = Application.loadedLevelName;
			return level;
		}
	}
}
