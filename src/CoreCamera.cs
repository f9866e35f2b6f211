/*
 * Drives one camera from a CoreCameraValues object. On each LateUpdate it either advances the
 * active CoreCameraTransition or feeds input deltas from CoreCameraInputManager into the values. A
 * transition blends from a snapshot taken when it started toward that transition's goal values.
 * UpdateCamera then evaluates the values and copies rotation and position onto the transform.
 * StaticInit obtains the shared instance through CoreModuleManager and runs OnEnable, which adds
 * missing components and child objects. Outside play mode, StoreValues and RevertChanges keep a
 * snapshot so that edits can be rolled back.
 */
using UnityEngine;
using System.Xml.Serialization;

[RequireComponent(typeof(Camera))]
[ExecuteInEditMode]
[RequireComponent(typeof(CoreCameraInputManager))]

public class CoreCamera : MonoBehaviour 
{
	public const string moduleName = "CoreCamera";
	public const string moduleVersion = "3.0 beta 4";
	
	/// <summary>
	/// Set by StaticInit; UpdateCamera calls StaticInit whenever instance is still null.
	/// </summary>
	public static GameObject rootGameObject;
	public static CoreCamera instance;

	/// <summary>
	/// Live camera state; GetValues and SetValues pass clones in both directions rather than this
	/// reference.
	/// </summary>
	[SerializeField]
	CoreCameraValues values = new CoreCameraValues();
	
	[SerializeField]
	bool foldOutRestrictredModeLimits;
	[SerializeField]
	bool foldOutOrbitModeLimits;
	[SerializeField]
	bool foldOutFlyModeLimits;
	[SerializeField]
	bool foldOutScale;
	[SerializeField]
	bool foldOutExtras;

	public CoreCameraInputManager cameraInputManager;
	
	/// <summary>
	/// StoreValues fills this and sets applyNeeded only while applyNeeded is clear, so the first
	/// snapshot since the last revert is kept; RevertChanges restores it and clears the flag.
	/// </summary>
	[SerializeField]
	CoreCameraValues storedValues;
	[SerializeField]
	bool applyNeeded;
	/// <summary>
	/// Both flags are checked on every UpdateCamera; StoreValues leaves storeValuesRequest set
	/// while the application is playing.
	/// </summary>
	[SerializeField]
	bool storeValuesRequest;
	[SerializeField]
	bool revertChangesRequest;
	
   public bool showCameraInspector;

	/// <summary>
	/// When true the values get the whole screen, e.g. 0,0,1920,1080 on a 1920x1080 display;
	/// otherwise screenRect is used.
	/// </summary>
	public bool fullscreen								= true;
	public Rect screenRect;


	/// <summary>
	/// Zero or one element; length 1 means a transition is active, and the getter returns null when
	/// the array is empty.
	/// </summary>
	CoreCameraTransition[] _currentTransition = new CoreCameraTransition[]{};
	public CoreCameraTransition currentTransition
	{
		get
		{
			return (_currentTransition.Length == 1) ? _currentTransition[0] : null;
		}
		// From none, a new transition snapshots values into transitionStartValues. Clearing
		// restores values from that snapshot, resets the old transition and drops the blend color.
		// Swapping re-snapshots the current, possibly mid-blend, values and resets the old one.
		// Assigning the same transition again only refreshes the camera.
		set
		{
			if( _currentTransition.Length == 0)
			{
				if(value != null)
				{
					transitionStartValues = values.CreateClone();
					_currentTransition = new CoreCameraTransition[]{value};
					UpdateCamera();
				}
				return;
			}

			CoreCameraTransition t = _currentTransition[0];
			
			if(value == null)
			{
				// Emptied before t.Reset below, because Reset calls Remove, which would assign
				// null here again if t were still current.
				_currentTransition = new CoreCameraTransition[]{};

				values = transitionStartValues.CreateClone();
				transitionStartValues = null;
				UpdateCamera();
				t.Reset();
				RemoveColorBlend();
			}
			else if(value != t)
			{
				transitionStartValues = values.CreateClone();
				_currentTransition = new CoreCameraTransition[]{value};
				// Runs after the swap, so the old transition's Remove no longer finds itself
				// current and leaves the new one in place.
				t.Reset();
			}
			UpdateCamera();
		}
	}	
	

	/// <summary>
	/// Ends any running transition first, restoring its start snapshot, then records an editor
	/// snapshot and installs a clone; null input is ignored.
	/// </summary>
	public void SetValues(CoreCameraValues newValues)
	{	
		if(newValues == null)
		{
			return;
		}

	    currentTransition	=	null;
		StoreValues();
		values				=	newValues.CreateClone();
		UpdateCamera();
	}
	
	public CoreCameraValues GetValues()
	{		
		return values.CreateClone();
	}


 	
	void LateUpdate()
	{
		CoreCameraTransition t = currentTransition;

		if(t != null && t.goalValues != null )
		{
			// Both endpoints get the current screen rect before Evaluate, so a resize during the
			// blend reaches both.
			transitionStartValues.screenRect 				= fullscreen ?	new Rect(0.0f, 0.0f, Screen.width, Screen.height) : screenRect;
			t.goalValues.screenRect 						= fullscreen ?	new Rect(0.0f, 0.0f, Screen.width, Screen.height) : screenRect;
			transitionStartValues.Evaluate();
			t.goalValues.Evaluate();

			// Evaluate may finish the transition, and Finish clears currentTransition through
			// Apply, so it is read again below.
			t.Evaluate();

			t = currentTransition;
		    if(t != null && t.goalValues != null )
		    {
				t.ApplyColorBlend(ref blendingColor, t.percent);
				SetColorBlend(blendingColor);

				CoreCameraValues newValues = CoreCameraValues.Lerp(transitionStartValues, t.goalValues, t.transitionPercent, t.rules);



				// Input is evaluated into values before AdoptValues copies in the blended result
				// according to t.rules.
				if(!values.ignoreCameraInputManager && cameraInputManager != null)
				{
					values.EvaluateInput(cameraInputManager);
				}

		    	values.AdoptValues(newValues, t.rules);
			}
		}
		else if(!values.ignoreCameraInputManager && cameraInputManager != null)
		{
			values.EvaluateInput(cameraInputManager.rotateDelta, cameraInputManager.tiltDelta, cameraInputManager.dragDelta, cameraInputManager.zoomDelta, cameraInputManager.moveDelta, cameraInputManager.resetTiltRequest);
		}
	 	
		UpdateCamera();
	}

	public void UpdateCamera()
	{
    	if(instance == null)
    	{
    		StaticInit();
    	}

		if(storeValuesRequest)
		{
			StoreValues();
		}
		
		if(revertChangesRequest)
		{
			RevertChanges();
		}

		values.screenRect = fullscreen ?	new Rect(0.0f, 0.0f, Screen.width, Screen.height) : screenRect;
		values.Evaluate();

		transform.rotation		= values.rotation;
		transform.position		= values.position;

		// Looked up lazily among children, where OnEnable places the CoreCameraColorBlend prefab.
		if(colorBlend == null)
		{
			colorBlend = GetComponentInChildren<CoreCameraColorBlend>();
		}
		colorBlend.Update();
    }
	
	
	/// <summary>
	/// Unity calls this when the component is added or reset in the inspector; it ends any
	/// transition, clears the blend color and starts from default values.
	/// </summary>
	public void Reset()
	{
	    currentTransition	=	null;
		RemoveColorBlend();
		values = new CoreCameraValues();
	}

	/// <summary>
	/// Overwritten during a transition by the transition's color blends, then pushed through
	/// SetColorBlend.
	/// </summary>
	Color blendingColor						=	Color.clear;
	public CoreCameraColorBlend colorBlend;
 	/// <summary>
 	/// Snapshot of values when the current transition began; set to null when the transition is
 	/// cleared.
 	/// </summary>
 	CoreCameraValues			transitionStartValues;
	
	public void RemoveColorBlend()
	{
		SetColorBlend(Color.clear);
	}

	public void SetColorBlend(Color color)
	{
		blendingColor			=	color;

		if(colorBlend != null)
		{
			colorBlend.SetColor(color);
		}
	}


//INITIALIZATION
	public static void StaticInit()
	{
		// Registers the module version on every call, then tags a newly obtained instance
		// MainCamera so Camera.main finds it, and re-runs OnEnable on the instance.
		CoreModuleManager.AddModuleVersion(moduleName, moduleVersion);
		
		
		if(instance == null)
		{
			instance = CoreModuleManager.GetOrCreateRootGameObject<CoreCamera>(moduleName);

			rootGameObject = instance.gameObject;

			instance.gameObject.tag = "MainCamera";
		}
		
		
		
		instance.Init();
	}
	
	void Init()
	{
		OnEnable();
	}

	void ResetTransform(Transform t)
	{
		t.localPosition			= Vector3.zero;
		t.localRotation			= Quaternion.identity;
		t.localScale			= Vector3.one;
	}
	
	
	[SerializeField]
	GameObject transitionsGO;


	/// <summary>
	/// Each helper child is instantiated from ResourceSupplier only when no child of that name
	/// exists, so repeated runs through Init do not duplicate it.
	/// </summary>
	void OnEnable()
	{
		// Keeps the background RGB and forces its alpha to 1.
		GetComponent<Camera>().backgroundColor = new Color(GetComponent<Camera>().backgroundColor.r, GetComponent<Camera>().backgroundColor.g, GetComponent<Camera>().backgroundColor.b, 1.0f);
		
		if(cameraInputManager == null)
		{
			cameraInputManager = gameObject.GetComponent<CoreCameraInputManager>();
		} 
		if(cameraInputManager == null)
		{
			cameraInputManager = gameObject.AddComponent<CoreCameraInputManager>();
		}


		if(gameObject.GetComponent<AudioListener>() == null)
		{
			gameObject.AddComponent<AudioListener>();
		}
		

		
		if(transform.FindChild("CoreCameraInput") == null)
		{
			GameObject newObj = GameObject.Instantiate(ResourceSupplier.LoadGameObject("CoreCameraInput"));
			newObj.name = "CoreCameraInput";
			newObj.transform.parent = transform;
			ResetTransform(newObj.transform);
		}
		
		if(transform.FindChild("CoreCameraBackground") == null)
		{
			// The background child is not passed to ResetTransform, so it keeps its prefab
			// transform.
			GameObject newObj = GameObject.Instantiate(ResourceSupplier.LoadGameObject("CoreCameraBackground"));
			newObj.name = "CoreCameraBackground";
			newObj.transform.parent = transform;
		}

		if(transform.FindChild("CoreCameraLight") == null)
		{
			GameObject newObj = GameObject.Instantiate(ResourceSupplier.LoadGameObject("CoreCameraLight"));
			newObj.name = "CoreCameraLight";
			newObj.transform.parent = transform;
			ResetTransform(newObj.transform);
		}


		if(transform.FindChild("CoreCameraColorBlend") == null)
		{
			GameObject newObj = GameObject.Instantiate(ResourceSupplier.LoadGameObject("CoreCameraColorBlend"));
			newObj.name = "CoreCameraColorBlend";
			newObj.transform.parent = transform;
			ResetTransform(newObj.transform);
		}

		
		Transform transitionTrans = transform.FindChild("CoreCameraTransitions");
		if(transitionTrans == null)
		{
			transitionsGO = new GameObject("CoreCameraTransitions");
			transitionsGO.transform.parent = transform;
			ResetTransform(transitionsGO.transform);
		}
		else
		{
			transitionsGO = transitionTrans.gameObject;
		}
	}
	
	
	/// <summary>
	/// Hides the background when it is excluded or when cropping. If both flags are set, a shot
	/// with the background is taken first and given to CropEmptySpace along with the
	/// background-less shot. With cropping alone, the background-less shot is cropped by itself.
	/// Intermediate textures are destroyed and the background's earlier active state is restored.
	/// The method returns null after logging an error when no instance or Camera exists.
	/// </summary>
	public static Texture2D CreateScreenshot(int width, int height, bool includeBackground, bool cropEmptySpace)
	{
		if(instance == null || instance.GetComponent<Camera>() == null)
		{
			Debug.LogError("no CoreCamera instance found");
			return null;
		}
		
		Texture2D backgroundScreenshot = null;
		GameObject targetBackgroundGO = null;
		bool targetBackgroundGOactive = false;

		if(includeBackground && cropEmptySpace)
		{
			backgroundScreenshot = CameraSupplier.CreateScreenshot(width, height, instance.GetComponent<Camera>());		
		}
		
		if(!includeBackground || cropEmptySpace)
		{
			if(CoreCameraBackground.instance != null)
			{
				targetBackgroundGO = CoreCameraBackground.instance.gameObject;
				targetBackgroundGOactive = targetBackgroundGO.activeSelf;
				targetBackgroundGO.SetActive(false);
			}
		}
		
		Texture2D tex;
		tex = CameraSupplier.CreateScreenshot(width, height, instance.GetComponent<Camera>());
		
		if(cropEmptySpace)
		{
			Texture2D tmpTex;
			if(backgroundScreenshot != null)
			{				
				tmpTex = TextureSupplier.CropEmptySpace(backgroundScreenshot, tex, 0.1f);
				GameObject.DestroyImmediate(backgroundScreenshot);
			}
			else
			{
				tmpTex = TextureSupplier.CropEmptySpace(tex, 0.1f);
			}


			GameObject.DestroyImmediate(tex);
			tex = tmpTex;
		}

		if((!includeBackground || cropEmptySpace) && targetBackgroundGO != null)
		{
			targetBackgroundGO.SetActive(targetBackgroundGOactive);
		}

		return tex;
	}

	/// <summary>
	/// Does nothing while the application plays, so snapshots happen only in edit mode.
	/// </summary>
	void StoreValues()
	{
		if(Application.isPlaying)
		{
			return;
		}
		storeValuesRequest = false;
		
		if(applyNeeded)
		{
			return;
		}
		
		storedValues = values.CreateClone();
		
		applyNeeded = true;
	}
	
	void RevertChanges()
	{
		revertChangesRequest = false;
		
		if(!applyNeeded)
		{	
			return;	
		}
		
		// Restores the stored object itself, not a clone.
		values = storedValues;
		applyNeeded = false;		
		
		UpdateCamera();
	}
	
	/// <summary>
	/// A serialized pending snapshot, with applyNeeded still set, is restored on load, discarding
	/// changes that were never applied.
	/// </summary>
	void Awake()
	{
		if(values == null)
		{
			values = new CoreCameraValues();
		}
		
		RevertChanges();
	}

}
