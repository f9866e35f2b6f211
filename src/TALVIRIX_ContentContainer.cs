/*
 * Each frame, in edit mode too, narrows this rect to a centred column whose width is 9/16 of the
 * parent's height. Example: a 1920 by 1080 parent gives a width of 607.5 and an unused share of
 * 0.4375, so the anchors run from 0.21875 to 0.78125.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

[ExecuteInEditMode]
public class TALVIRIX_ContentContainer : MonoBehaviour
{
    public static TALVIRIX_ContentContainer instance;

    public RectTransform rectTransform;
    public RectTransform parentRectTransform;

    // Use this for initialization
    void Awake()
    {
        instance = this;
    }
    void OnDestroy()
    {
        instance = null;
    }

    void Start ()
    {
		
	}
	
	// Update is called once per frame
	void Update ()
    {
        Rect screenRect = this.parentRectTransform.rect;
        float unusedWidth = screenRect.height * 9f / 16f;
        float unusedPercentage = 1f - unusedWidth/screenRect.width;

        // Skipped when the parent width is zero.
        if (!(Single.IsNaN(unusedPercentage) || Single.IsInfinity(unusedPercentage)))
        {
            this.rectTransform.anchorMin = new Vector2(unusedPercentage * 0.5f, 0);
            this.rectTransform.anchorMax = new Vector2(1 - unusedPercentage * 0.5f, 1);
        }
	}
}
