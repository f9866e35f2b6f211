/*
 * Places the main UI container each frame, in play mode and in the editor, and publishes the last
 * awakened container as a static instance. In fullscreen mode it is stretched over its parent.
 * Otherwise it follows either a pixel rect anchored at the parent's bottom-left corner or a
 * percent rect whose fractions become the anchors.
 */
using UnityEngine;

[ExecuteInEditMode]
public class CoreUIMainContainer : MonoBehaviour
{
	public static CoreUIMainContainer instance;

	private void Awake()
	{
		instance = this;
	}

	private void OnDestroy()
	{
		instance = null;
	}

	public bool userPercentageValues = false;

	public bool fullscreen = true;
	public Rect pixelRect = new Rect();
	public Rect percentRect = new Rect();

	public void SetPixelRect(Rect pixelRect)
	{
		this.pixelRect = pixelRect;
		if(!fullscreen)
		{
			RectTransform rt = transform as RectTransform;
			rt.pivot = Vector2.zero;
			rt.anchorMin = Vector2.zero;
			rt.anchorMax = Vector2.zero;
			rt.offsetMin = Vector2.zero;
			rt.offsetMax = Vector2.zero;
			rt.anchoredPosition = new Vector2(pixelRect.x, pixelRect.y);
			rt.sizeDelta = new Vector2(pixelRect.width, pixelRect.height);
		}
	}

	/// <summary>
	/// The rect's fractions become the anchors: (0.1, 0.2, 0.5, 0.5) yields anchorMin (0.1, 0.2)
	/// and anchorMax (0.6, 0.7).
	/// </summary>
	public void SetPercentRect(Rect percentRect)
	{
		this.percentRect = percentRect;
		if(!fullscreen)
		{
			RectTransform rt = transform as RectTransform;
			rt.pivot = Vector2.zero;
			rt.anchorMin = new Vector2(percentRect.min.x, percentRect.min.y);
			rt.anchorMax = new Vector2(percentRect.max.x, percentRect.max.y);
			rt.offsetMin = Vector2.zero;
			rt.offsetMax = Vector2.zero;
		}
	}

	void Update()
	{
		if(fullscreen)
		{
			RectTransform rt = transform as RectTransform;
			rt.pivot = Vector2.zero;
			rt.anchorMin = Vector2.zero;
			rt.anchorMax = Vector2.one;
			rt.offsetMin = Vector2.zero;
			rt.offsetMax = Vector2.zero;
		}
		else
		{
			if(userPercentageValues)
				{SetPercentRect(percentRect);}
			else
				{SetPixelRect(pixelRect);}
		}


	}
}
