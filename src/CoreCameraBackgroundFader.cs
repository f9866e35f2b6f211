/*
 * Each frame, clamps its settings and passes them with fadePercent to
 * CoreCameraBackground.SetFade. Defaults are copied from CoreCameraBackground once on first enable
 * or whenever resetToDefaults is ticked. Disabling the component calls ResetFade.
 */
using UnityEngine;


[ExecuteInEditMode]
public class CoreCameraBackgroundFader : MonoBehaviour 
{
	#region Inspector
	//backfground texture
	public bool					resetToDefaults;
	public Texture	   			texture;
	public Vector2				pivot							= new Vector2(0.5f, 0.5f);
	public Color 				color;
	public bool				 	autoAspect;
	public float				aspectRatio;
	public CoreCameraBackground.FillMode		fillMode;
	public float				fadePercent;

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
		CoreCameraBackground.ResetFade();
	}

	void Update()
	{
		if(resetToDefaults)
		{
			resetToDefaults = false;
			GetDefaultValues();
		}

		// fadePercent is held in 0..1 and aspectRatio at no less than 0.001, e.g. 0 becomes 0.001.
		fadePercent = Mathf.Clamp01(fadePercent);
		aspectRatio = Mathf.Max(0.001f, aspectRatio);

		CoreCameraBackground.SetFade(fadePercent, texture, color, fillMode, autoAspect, aspectRatio, pivot);

	}
}
