/*
 * Wraps a CoreCameraTransition as a scene component. On first enable it seeds goalValues from the
 * camera's current values and links playWhenFinished to the other instance's transition. It can
 * also start playing when the scene runs. The preview property makes this transition current and
 * resets it when turned off.
 */
using UnityEngine;
using System.Xml.Serialization;

[ExecuteInEditMode]
public class CoreCameraTransitionInstance : MonoBehaviour 
{
	#region Inspector
	public CoreCameraTransition	coreCameraTransition						= new CoreCameraTransition();
	public bool					playOnAwake;
	public CoreCameraTransitionInstance	playWhenFinished;
	public string				transitionName								= "no name";


	[SerializeField]
	bool						gotValues;

	[SerializeField]
	bool						foldOutDetails;
	[SerializeField]
	bool						foldOutValues;
	[SerializeField]
	bool						foldOutRestrictredModeLimits;
	[SerializeField]
	bool						foldOutOrbitModeLimits;
	[SerializeField]
	bool						foldOutFlyModeLimits;
	[SerializeField]
	bool						foldOutScale;
	[SerializeField]
	bool						foldOutExtras;

	[SerializeField]
	bool						foldOutOptions;
	[SerializeField]
	bool						foldOutTransition;
	[SerializeField]
	bool						foldOutRules;
	[SerializeField]
	bool						foldOutColorBlends;
	#endregion

	public bool preview
	{
		get
		{
			return (CoreCamera.instance.currentTransition == coreCameraTransition);
		}
		set
		{
			if(!value)
			{
				coreCameraTransition.Reset();
			}
			CoreCamera.instance.currentTransition = (value) ? coreCameraTransition : null;
		}
	}

	bool camNotFound;
	/// <summary>
	/// When no camera exists yet, camNotFound makes Start retry Play.
	/// </summary>
	void Awake()
	{
		coreCameraTransition.Reset();

		if(playOnAwake && Application.isPlaying)
		{
			if(CoreCamera.instance != null)
			{	
				coreCameraTransition.Play();
			}
			else
			{	
				camNotFound = true;
			}
		}
	}

	void Start()
	{
		// Re-runs the seeding in OnEnable if it was skipped earlier because no camera existed.
		if(!gotValues)
		{
			OnEnable();
		}

		if(playOnAwake && Application.isPlaying && camNotFound)
		{
			coreCameraTransition.Play();
		}
	}

	void OnEnable()
	{
		if(!gotValues && CoreCamera.instance != null)
		{
			coreCameraTransition.goalValues = CoreCamera.instance.GetValues();
			Debug.Log(coreCameraTransition.goalValues.CreateCode());
			gotValues = true;
		}

		if(playWhenFinished != null)
		{
			coreCameraTransition.playWhenFinished = playWhenFinished.coreCameraTransition;
		}
	}


	/// <summary>
	/// Detaches the transition if this object is destroyed while previewing, so the camera returns
	/// to its pre-transition values.
	/// </summary>
	void OnDestroy()
	{
		if(preview)
		{
			CoreCamera.instance.currentTransition = null;
		}
	}

	public void Play()
	{
		coreCameraTransition.Play();
	}

	public void Apply()
	{
		coreCameraTransition.Apply();
	}

	public void Remove()
	{
		coreCameraTransition.Remove();
	}

	public bool isPlaying
	{
		get
		{
			return coreCameraTransition.isPlaying;
		}
	}
}
