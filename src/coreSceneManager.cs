/*
 * Describes the scenes as a 2D grid of links, each naming a scene, an optional state and a title,
 * with a cached preview image. StaticInit reads the grid and its settings by reflection from
 * CoreSceneData, links every cell to its nearest non-null neighbours, and then works out which
 * link matches the running scene. LoadScene either only switches the state inside the current
 * scene or stores the target in sceneToLoad and loads a level. The loading scene or the next
 * StaticInit then picks up that target. SaveThumbnail captures a screenshot and stores it on the
 * current link.
 */
using UnityEngine;
using System;

public class CoreSceneLink {
    const string resourcePath = "Assets/_coreData/resources/";
    const string thumbnailPath = "thumbnails/";

	public string sceneName;
	public string stateName;
	public string title;
    Texture2D _thumbnail;

    public CoreSceneLink leftNeighbour;
    public CoreSceneLink rightNeighbour;
    public CoreSceneLink topNeighbour;
    public CoreSceneLink bottomNeighbour;
    public int positionX;
    public int positionY;

	/// <summary>
	/// A thumbnail given here is only cached and never written to PlayerPrefs.
	/// </summary>
	public CoreSceneLink (string sceneName, string title, string stateName = null, Texture2D thumbnail = null) {
		this.sceneName = sceneName;
		this.title = title;
		this.stateName = stateName;
        if (thumbnail != null) SetThumbnail(thumbnail, false, false);
	}

    /// <summary>
    /// Looks in Resources first, then in PlayerPrefs, and caches whatever it finds. A null
    /// stateName concatenates as empty, so scene "scene1Name" with no state looks up
    /// "thumbnails/scene1Name_" and the key "thumbnailData_scene1Name_".
    /// </summary>
    public Texture2D GetThumbnail () {
        if (_thumbnail == null) {
            _thumbnail = Resources.Load (thumbnailPath + sceneName + "_" + stateName, typeof (Texture2D)) as Texture2D;
            if (_thumbnail == null && PlayerPrefs.HasKey("thumbnailData_" + sceneName + "_" + stateName)) {             //it will be saved to playerPrefs so it is persistant
                string base64String = PlayerPrefs.GetString("thumbnailData_" + sceneName + "_" + stateName);
                byte[] btTextureFile = Convert.FromBase64String(base64String);
                // The 1x1 size is only a placeholder; LoadImage resizes the texture to the decoded
                // PNG.
                Texture2D texture = new Texture2D (1,1, TextureFormat.ARGB32, false);
                texture.LoadImage (btTextureFile);
                texture.Apply();
                _thumbnail = texture;
            }
            if (_thumbnail != null) _thumbnail.wrapMode = TextureWrapMode.Clamp;
        }
        return _thumbnail;
    }

    /// <summary>
    /// Passing null with saveToPlayerPrefs removes the stored copy. The old cached texture is
    /// destroyed before it is replaced, because textures are not freed by garbage collection.
    /// </summary>
    public void SetThumbnail (Texture2D texture, bool saveToPlayerPrefs, bool saveToAssets) {
        if (texture != null) texture.wrapMode = TextureWrapMode.Clamp;
        if (saveToPlayerPrefs) {
            if (texture == null) {
                PlayerPrefs.DeleteKey("thumbnailData_" + sceneName + "_" + stateName);
            } else {
                byte[] encodedPNG = texture.EncodeToPNG();
                string base64String = Convert.ToBase64String(encodedPNG);
                PlayerPrefs.SetString("thumbnailData_" + sceneName + "_" + stateName, base64String);
            }
        }
        if (_thumbnail != null) CoreBase.DestroyImmediate (_thumbnail);
        _thumbnail = texture;
    }
}

public class CoreSceneManager {
	public const string moduleName = "CoreSceneManagement";
	public const string moduleVersion = "3.0 beta 1";
	
	#region Public Variables

	/// <summary>
	/// Indexed [row, column]; null cells are gaps in the grid.
	/// </summary>
	public static CoreSceneLink[,] sceneStructure;
    public static CoreSceneLink sceneToLoad;

	private static CoreSceneLink _unknownScene;
	public static CoreSceneLink unknownScene { get {
			if (_unknownScene == null) _unknownScene = new CoreSceneLink ("unknown scene", "unknown scene");
			return _unknownScene;
		}
	}

	public enum SceneType {UNKNOWN_SCENE, LOADING_SCENE, NORMAL_SCENE};
	private static SceneType _currentSceneType = SceneType.UNKNOWN_SCENE;
	public static SceneType currentSceneType { get { return _currentSceneType; } }
	
	/// <summary>
	/// Starts as the shared unknown link, and the getter brings back that link if the field is
	/// null, so currentScene never returns null.
	/// </summary>
	private static CoreSceneLink _currentScene = unknownScene;
	public static CoreSceneLink currentScene { get { if (_currentScene == null) _currentScene = unknownScene; return _currentScene; } }
	
	private static CoreSceneLink _homeScene;
	public static CoreSceneLink homeScene { get { return _homeScene; } }

	private static CoreSceneLink _startScene;
	public static CoreSceneLink startScene { get { return _startScene; } }

	private static bool initialized, useLoadingScene, useLoadingSceneWhenSwitchingStates;
	private static string loadingSceneName;
	private static bool _autoCreateThumbnails, saveThumbnailsToPlayerPrefs, saveThumbnailsToAssets, thumbnailCropEmptySpace;
	private static int thumbnailWidth, thumbnailHeight;
	private static bool _currentSceneEstimated;

	public static bool autoCreateThumbnails { get { return _autoCreateThumbnails; } }

	#endregion
	#region Public Functions 

	/// <summary>
	/// Scans the grid row by row. A null stateName matches the first link with that scene name,
	/// whatever its state.
	/// </summary>
	public static CoreSceneLink GetSceneLinkBySceneName (string sceneName, string stateName = null) {
		foreach (CoreSceneLink sceneLink in sceneStructure) {
			if (sceneLink != null) {
				if (sceneLink.sceneName == sceneName) {
					if ((sceneLink.stateName == stateName) || (stateName == null)) return sceneLink;
				}
			}
		}
		return null;
	}

	public static bool currentSceneEstimated { get { return _currentSceneEstimated; } }
	
	public static void StaticInit () {
		if (!initialized) { 
			CoreModuleManager.AddModuleVersion (moduleName, moduleVersion);

			Type type = ClassSupplier.GetClass ("CoreSceneData");	
			sceneStructure = ClassSupplier.GetStaticFieldOfClass (type, "sceneStructure") as CoreSceneLink[,];
			_startScene = ClassSupplier.GetStaticFieldOfClass (type, "startScene") as CoreSceneLink;
			_homeScene = ClassSupplier.GetStaticFieldOfClass (type, "homeScene") as CoreSceneLink;
			loadingSceneName = ClassSupplier.GetStaticFieldOfClass (type, "loadingSceneName") as string;		
			// These are unboxing casts, so each field has to exist in CoreSceneData as a bool or
			// an int.
			useLoadingScene = (bool)ClassSupplier.GetStaticFieldOfClass (type, "useLoadingScene");
			useLoadingSceneWhenSwitchingStates = (bool)ClassSupplier.GetStaticFieldOfClass (type, "useLoadingSceneWhenSwitchingStates");
			_autoCreateThumbnails = (bool)ClassSupplier.GetStaticFieldOfClass (type, "autoCreateThumbnails");
			saveThumbnailsToPlayerPrefs = (bool)ClassSupplier.GetStaticFieldOfClass (type, "saveThumbnailsToPlayerPrefs");
			saveThumbnailsToAssets = (bool)ClassSupplier.GetStaticFieldOfClass (type, "saveThumbnailsToAssets");
			thumbnailCropEmptySpace = (bool)ClassSupplier.GetStaticFieldOfClass (type, "thumbnailCropEmptySpace");
			thumbnailWidth = (int)ClassSupplier.GetStaticFieldOfClass (type, "thumbnailWidth");
			thumbnailHeight = (int)ClassSupplier.GetStaticFieldOfClass (type, "thumbnailHeight");

			CoreSceneLink sceneLink, lastSceneLink = null;
            CoreSceneLink topNeighbourSceneLink = null;
			
			//define the neighbours
			for (int row = 0; row < sceneStructure.GetLength(0); row++) {
				lastSceneLink = null;
				for (int column = 0; column < sceneStructure.GetLength(1); column++) {
					sceneLink = sceneStructure[row, column];
					if (sceneLink != null) {
						//set the left right neighbours
						if (lastSceneLink != null ) {
							lastSceneLink.rightNeighbour = sceneLink;
							sceneLink.leftNeighbour = lastSceneLink;
						}
						lastSceneLink = sceneLink;
                        sceneLink.positionX = column;
                        sceneLink.positionY = row;
					}
				}
			}

			// The column pass does the same vertically: in the column {scene1, 1a}, scene1's
			// bottom neighbour is 1a.
			for (int column = 0; column < sceneStructure.GetLength(1); column++) {
				topNeighbourSceneLink = null;
				for (int row = 0; row < sceneStructure.GetLength(0); row++) {
					sceneLink = sceneStructure[row, column];
					if (sceneLink != null) {
						//set the top bottom neighbours
						if (topNeighbourSceneLink != null ) {
							topNeighbourSceneLink.bottomNeighbour = sceneLink;
							sceneLink.topNeighbour = topNeighbourSceneLink;
						}
						topNeighbourSceneLink = sceneLink;
					}
				}
			}
			initialized = true;
		}
		// Runs again after every LoadScene reset. In the loading scene only the type is set and
		// the flag stays false, so the real scene works out its link on its own call.
		if (!_currentSceneEstimated) {
			string actualSceneName = SceneSupplier.currentScene;

			if (actualSceneName == loadingSceneName) _currentSceneType = SceneType.LOADING_SCENE;
			else {
				// A pending sceneToLoad wins when its scene name matches, which keeps the
				// requested state; the name search would return the first state of that scene
				// instead.
				if (sceneToLoad == null) _currentScene = GetSceneLinkBySceneName (actualSceneName);
				else if (sceneToLoad.sceneName == actualSceneName) _currentScene = sceneToLoad;
				else _currentScene = GetSceneLinkBySceneName (actualSceneName);

				if (_currentScene == null) _currentScene = unknownScene;

				if (_currentScene == unknownScene) _currentSceneType = SceneType.UNKNOWN_SCENE;
				else {
					_currentSceneType = SceneType.NORMAL_SCENE;
					if (Application.isPlaying) {
						CoreSceneController.SetGlobalState (_currentScene.stateName);
						if (autoCreateThumbnails && CoreSceneThumbnailCreator.instance == null) CoreBase.instance.gameObject.AddComponent <CoreSceneThumbnailCreator>(); 
					}
				}
				// Clearing the request means a later call does not apply an old target.
				sceneToLoad = null;
				_currentSceneEstimated = true;
			}
		}
	}
    public static void SaveThumbnail () {
        if (_currentScene != unknownScene) {
            Texture2D tempTexture;
	        Texture2D texture;
			if (CoreCameraBridge.moduleInstalled) {
				texture = CoreCameraBridge.CreateScreenshot(thumbnailWidth, thumbnailHeight, false, thumbnailCropEmptySpace);
			} else {
		        tempTexture = CameraSupplier.CreateScreenshot(thumbnailWidth, thumbnailHeight);
		        if (thumbnailCropEmptySpace) {
		            // If cropping returns null, the uncropped screenshot is kept; otherwise the
		            // uncropped texture is destroyed, since only the cropped one is stored.
		            texture = TextureSupplier.CropEmptySpace(tempTexture, 0.1f);
		            if (texture != null) { 
		                CoreBase.DestroyImmediate(tempTexture);
		            } else {
		                texture = tempTexture;
		            }
		        } else {
		            texture = tempTexture;		
                }
            }
            if (texture != null) {
                _currentScene.SetThumbnail(texture, saveThumbnailsToPlayerPrefs, saveThumbnailsToAssets);
            }
        }
    }

	/// <summary>
	/// Staying in the same scene with a non-empty state and no loading scene for state changes only
	/// switches the state in place. Any other case stores the target for the loading scene or the
	/// next StaticInit and then loads a level.
	/// </summary>
	public static void LoadScene (CoreSceneLink sceneToLoad) {
		_currentSceneEstimated = false;
		if ((_currentScene != unknownScene) && (_currentScene.sceneName == sceneToLoad.sceneName) && (!String.IsNullOrEmpty(sceneToLoad.stateName)) && !useLoadingSceneWhenSwitchingStates) {
			_currentScene = sceneToLoad;
			CoreSceneController.SetGlobalState (sceneToLoad.stateName);
			if (autoCreateThumbnails && CoreSceneThumbnailCreator.instance == null) CoreBase.instance.gameObject.AddComponent <CoreSceneThumbnailCreator>(); 
		} else {
			CoreSceneManager.sceneToLoad = sceneToLoad;
			if (useLoadingScene) {
				Application.LoadLevel (loadingSceneName);
			} else {
				Application.LoadLevel (sceneToLoad.sceneName);
			}
		}
		
	}

	#endregion
}
