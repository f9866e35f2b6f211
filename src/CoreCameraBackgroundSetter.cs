/*
 * Mirrors its fields onto the static CoreCameraBackground settings every frame. Defaults are
 * loaded from CoreCameraBackground on first enable or when resetToDefaults is ticked. OnDisable
 * calls CoreCameraBackground.ResetToDefaults.
 */
using UnityEngine;


[ExecuteInEditMode]
public class CoreCameraBackgroundSetter : MonoBehaviour 
{
	#region Inspector
	//backfground texture
	public bool					resetToDefaults;
	public Texture	   			texture;
	public Vector2				pivot							= new Vector2(0.5f, 0.5f);
	public Color 				color;
	public bool					backgroundEnabled				= true;
	public CoreCameraBackground.FillMode		fillMode;
	public float				aspectRatio;
	public bool				 	autoAspect;

	/// <summary>
	/// Serialized, so the defaults are loaded only once per object, not on every enable.
	/// </summary>
	[HideInInspector]
	[SerializeField]
	bool						gotValues;
	#endregion

	void GetDefaultValues()
	{
		texture							= CoreCameraBackground.defaultTexture;
		color							= CoreCameraBackground.defaultColor;
		autoAspect						= CoreCameraBackground.defaultAutoAspect;
		aspectRatio						= CoreCameraBackground.defaultAspectRatio;
		fillMode						= CoreCameraBackground.defaultFillMode;

	}

	void OnEnable()
	{
		if(!gotValues)
		{
			GetDefaultValues();
			gotValues = true;
		}
	}

	void OnDisable()
	{
		CoreCameraBackground.ResetToDefaults();
	}

	void Update()
	{
		if(resetToDefaults)
		{
			resetToDefaults = false;
			GetDefaultValues();
		}
		// Keeps the ratio positive, e.g. a negative entry becomes 0.001.
		aspectRatio = Mathf.Max(0.001f, aspectRatio);
		
		// Each write is guarded by an inequality check, so CoreCameraBackground's setters are
		// called only when a value actually differs.
		if(CoreCameraBackground.texture != texture)
		{
			CoreCameraBackground.texture = texture;
		}
		
		if(CoreCameraBackground.color != color)
		{
			CoreCameraBackground.color = color;
		}

		if(CoreCameraBackground.backgroundEnabled != backgroundEnabled)
		{
			CoreCameraBackground.backgroundEnabled = backgroundEnabled;
		}

		if(CoreCameraBackground.fillMode != fillMode)
		{
			CoreCameraBackground.fillMode = fillMode;
		}

		if(CoreCameraBackground.aspectRatio != aspectRatio)
		{
			CoreCameraBackground.aspectRatio = aspectRatio;
		}

		if(CoreCameraBackground.autoAspect != autoAspect)
		{
			CoreCameraBackground.autoAspect = autoAspect;
		}

		if(CoreCameraBackground.pivot != pivot)
		{
			CoreCameraBackground.pivot = pivot;
		}
	}
}
