/*
 * Lives in the loading scene and starts an asynchronous load of the target scene on its first
 * Update, publishing the progress through a static property. The target comes from
 * CoreSceneManager.sceneToLoad; if that is not set, the startScene is used, then the homeScene,
 * then the top-left cell of the scene grid.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class CoreLoadingScene : MonoBehaviour {
	private static float _loadingProgress = 0f;
	/// <summary>
	/// Static, so any script can read the 0 to 1 progress without a reference to this component.
	/// </summary>
	public static float loadingProgress { get { return _loadingProgress; } }
	
	/// <summary>
	/// Makes the body of Update run once only, so a single load is started.
	/// </summary>
	private bool oneFrameWaited = false;
	
	void Update () {
		if (!oneFrameWaited) {
			oneFrameWaited = true;
            if (CoreSceneManager.sceneToLoad == null) CoreSceneManager.sceneToLoad = CoreSceneManager.startScene;
            if (CoreSceneManager.sceneToLoad == null) CoreSceneManager.sceneToLoad = CoreSceneManager.homeScene;
            if (CoreSceneManager.sceneToLoad == null && CoreSceneManager.sceneStructure != null && CoreSceneManager.sceneStructure.GetLength (0) > 0 && CoreSceneManager.sceneStructure.GetLength (1) > 0) CoreSceneManager.sceneToLoad = CoreSceneManager.sceneStructure [0, 0];
            if (CoreSceneManager.sceneToLoad == null) {
                Debug.LogError ("No sceneToLoad specified in CoreSceneManager. Also no startScene, homeScene or sceneStructure specified in CoreSceneData. Nothing to load");
            } else {
                StartCoroutine(AsyncLevelLoading(CoreSceneManager.sceneToLoad.sceneName));
            } 
		}
	}
	
	/// <summary>
	/// Copies the operation's progress every frame until it reports done; the new scene then
	/// replaces this one.
	/// </summary>
	IEnumerator AsyncLevelLoading(string sceneName) {
		AsyncOperation async = Application.LoadLevelAsync(sceneName);
		while (!async.isDone) {
			_loadingProgress = async.progress;
			yield return null;
		}
	}
}
