/*
 * Every frame, writes light settings into the static CoreCameraLight. Color, intensity, shadow
 * type and culling mask each use this component's value only when their override flag is on, and
 * otherwise the CoreCameraLight default. Defaults are loaded on first enable, with this transform
 * as the rotation source, and OnDisable resets CoreCameraLight.
 */
using UnityEngine;


[ExecuteInEditMode]
public class CoreCameraLightSetter : MonoBehaviour 
{
	#region Inspector
	public bool					resetToDefaults;

	public bool					disableLight					= true;
	public Color				color;
	public bool					boundToCamera;
	public float				intensity;
	public LightShadows			shadowType;
	public Vector3				rotation;
	public bool					useTransformForRotation;
	public Transform			rotationControlTransform;
	public LayerMask			cullingMask;

	public bool					overrideColor;
	public bool					overrideIntensity;
	public bool					overrideRotation;
	public bool					overrideShadowType;
	public bool					overrideCullingMask;


	[HideInInspector]
	public bool						gotValues;
	#endregion

	/// <summary>
	/// Also clears disableLight and useTransformForRotation and sets boundToCamera, then calls
	/// Update so the defaults reach CoreCameraLight immediately.
	/// </summary>
	public void GetDefaultValues()
	{
		color							= CoreCameraLight.defaultColor;
		intensity						= CoreCameraLight.defaultIntensity;
		shadowType						= CoreCameraLight.defaultShadowType;
		rotation						= CoreCameraLight.defaultRotation;
		cullingMask						= CoreCameraLight.defaultCullingMask;

		useTransformForRotation			= false;
		disableLight					= false;
		boundToCamera					= true;
		Update();
	}

	public void OnEnable()
	{
		if(!gotValues)
		{
			GetDefaultValues();
			rotationControlTransform	= transform;
			gotValues					= true;
		}
	}

	public void OnDisable()
	{
		CoreCameraLight.ResetToDefaults();
	}


	public void Update()
	{
		if(resetToDefaults)
		{
			resetToDefaults = false;
			GetDefaultValues();
		}

		CoreCameraLight.lightEnabled = !disableLight;
		CoreCameraLight.intensity	= (overrideIntensity) ? intensity : CoreCameraLight.defaultIntensity;
		CoreCameraLight.color		= (overrideColor) ? color : CoreCameraLight.defaultColor;
		CoreCameraLight.shadowType	= (overrideShadowType) ? shadowType : CoreCameraLight.defaultShadowType;
		CoreCameraLight.cullingMask = (overrideCullingMask) ? cullingMask : CoreCameraLight.defaultCullingMask;

		// Without overrideRotation the light is bound to the camera with the default rotation,
		// whatever boundToCamera holds.
		if(overrideRotation)
		{
			CoreCameraLight.boundToCamera			= boundToCamera;
			if(useTransformForRotation)
			{
				// A missing control transform gives zero angles.
				CoreCameraLight.eulerAngles				= (rotationControlTransform != null) ? rotationControlTransform.localEulerAngles : Vector3.zero;
			}
			else
			{
				CoreCameraLight.eulerAngles				= rotation;
			}
		}
		else
		{
			CoreCameraLight.boundToCamera			= true;
			CoreCameraLight.eulerAngles				= CoreCameraLight.defaultRotation;
		}
	}
}
