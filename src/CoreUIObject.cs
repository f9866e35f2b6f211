/*
 * Fades and scales a UI panel through opening, hiding, showing and closing animations, and keeps a
 * static registry of live instances for pointer tests and layout refreshes. Start registers the
 * object and picks its first state. The hidden setter and Close set a flag, capture the current
 * alpha and scale, and create a pre-delay timer. Update reads those flags in the order opening,
 * closing, hiding, so only one animation advances per frame, and it drives alpha and localScale
 * until the timer's percent reaches 1. OnDestroy removes the instance from the registry.
 */
using UnityEngine;
using System;
using System.Collections.Generic;



[RequireComponent (typeof(CanvasGroup))]
[RequireComponent (typeof(RectTransform))]
public class CoreUIObject : MonoBehaviour
{
    // - config -

	public bool deactivateGameObjectWhenHidden;
	public float openingPreDelay;
	public float closingPreDelay;
	public float hidingPreDelay;

    // - internal -

	[System.NonSerialized]
	public RectTransform rectTransform;

	[System.NonSerialized]
	public CanvasGroup canvasGroup;

    // - local -

	private bool closing;
	private bool opening;
	private bool hiding;

	private TimeSupplier closingPreDelayTimer;
	private TimeSupplier openingPreDelayTimer;
	private TimeSupplier hidingPreDelayTimer;

	/// <summary>
	/// The opening and hiding timers are built once here with durations from CoreUILayout, and the
	/// hidden setter resets hidingTimer on each change. closingTimer is built fresh in Close.
	/// </summary>
	private TimeSupplier openingTimer = new TimeSupplier (CoreUILayout.openingDuration);
	private TimeSupplier closingTimer;
	private TimeSupplier hidingTimer = new TimeSupplier (CoreUILayout.hidingDuration);


	/// <summary>
	/// These are captured when a hide, show or close starts and are used as the start of each lerp,
	/// so an interrupted animation carries on from the current look instead of jumping.
	/// </summary>
	private float startingCanvasGroupAlpha;
	private float startingRectScale;

	public bool openingAnimation = true;
	public bool closingAnimation = true;
	public bool hidingAnimation = true;

	[SerializeField]
	private bool _hidden=false;

	[SerializeField]
	private bool _isInteractionBlocker=true;
    /// <summary>
    /// This is set when an opening or show finishes. Update then switches interactable off and back
    /// on once per frame while firstShowingHack counts down from 10.
    /// </summary>
    private bool firstFullVisible;

    public bool isInteractionBlocker
	{
		get{ return _isInteractionBlocker; }
		set{ _isInteractionBlocker = value; }
	}



    // - global -

	private static List<CoreUIObject> allUIObjects=new List<CoreUIObject>();

	
	/// <summary>
	/// Returns every registered object whose rect contains the pointer, including hidden or
	/// animating ones, because only pointerInside is tested. An object is registered once its Start
	/// has run and until it is destroyed.
	/// </summary>
	public static CoreUIObject[] GetObjectsUnderPointer ()
	{
		List<CoreUIObject> objects=new List<CoreUIObject>();
		foreach(CoreUIObject uiObject in allUIObjects)
		{
			if(uiObject.pointerInside) objects.Add(uiObject);
		}
		return objects.ToArray();
	}



    // - accessors -

	public bool pointerInside
	{
		// On mobile this uses the first touch and returns false when there is none; elsewhere it
		// uses the mouse. The rect spans world corner 0 (bottom-left) to corner 2 (top-right), so
		// it is axis-aligned and ignores rotation.
		get
		{
			Vector3 position;
			if(CoreBase.isMobile)
			{
				if(Input.touchCount==0) return false;
				position=Input.GetTouch(0).position;
			}
			else
			{
				position=Input.mousePosition;
			}
            Vector3[] worldCorners = new Vector3[4];
            rectTransform.GetWorldCorners(worldCorners);
            Rect realRect = new Rect(worldCorners[0].x, worldCorners[0].y, worldCorners[2].x-worldCorners[0].x, worldCorners[2].y-worldCorners[0].y);
            return realRect.Contains(position);
		}
	}

	
	public bool isClosing{ get { return closing; }}
	public bool isOpening{ get { return opening; }}
	public bool isHiding{ get { return hiding; }}
	public bool isAnimating{ get { return closing || opening || hiding; }}

    public float closingPercent
	{
		get
		{
			// Returns 0 while the object is not closing.
			return (closing)?closingTimer.percent:0;
		}
	}


	/// <summary>
	/// Measures progress toward hidden, where 0 is fully shown and 1 is fully hidden. During a hide
	/// it returns the timer's percent; during a show it returns 1 minus it. For example, a show at
	/// timer percent 0.25 reports 0.75.
	/// </summary>
	public float hidingPercent
	{
		get
		{
			if(hiding)
			{
				return _hidden?hidingTimer.percent:1f-hidingTimer.percent;
			}
			if(_hidden)
			{
                return 1;
			}
			return 0;
		}
	}


	public virtual bool hidden
	{
		set
		{
            // Ignored while closing, so a hide cannot interrupt destruction. Assigning the current
            // value does nothing.
            if (closing) return;

            if (_hidden != value ) 
			{
				// Cancels any opening animation, so the hide or show takes over from the current
				// alpha and scale.
				opening=false;

				hidingTimer.Reset();

				_hidden=value;

                // Called directly so that rectTransform and canvasGroup are fetched even if this
                // setter runs before Unity has enabled the object.
                OnEnable();

                canvasGroup.blocksRaycasts=!value;


                if (hidingAnimation && Application.isPlaying)
                    {
                        // Reactivated so that Update runs and drives the animation, even if
                        // deactivateGameObjectWhenHidden had switched the object off.
                        gameObject.SetActive(true);

                        hiding = true;

                        hidingPreDelayTimer = new TimeSupplier(hidingPreDelay);
                        // Interaction stays off during the animation. Update turns it back on only
                        // when a show completes.
                        canvasGroup.interactable = false;
                        startingCanvasGroupAlpha = canvasGroup.alpha;
                        startingRectScale = rectTransform.localScale.x;

                    }
                    else
                    {
                        // Without an animation the end state is applied at once: alpha 0 and scale
                        // 0.9 when hidden, or alpha 1 and scale 1 when shown.
                        if (deactivateGameObjectWhenHidden)
                            gameObject.SetActive(!value);

                        canvasGroup.interactable = !value;
                        canvasGroup.alpha = value ? 0 : 1;
                        rectTransform.localScale = Vector3.one * (value ? 0.9f : 1);

                    }

                }
		}

		get
		{
            return _hidden;
		}
	}


    // - functions -

    public virtual void RefreshLayout() 
	{
	}


	public static void RefreshAllLayouts()
	{
		for(int i=0;i<allUIObjects.Count;i++)
		{
			allUIObjects[i].RefreshLayout();
			
		}
	}




    /// <summary>
    /// Cancels opening and hiding and prepares fresh closing timers. If closingAnimation is off or
    /// the object is already hidden, it is destroyed immediately; otherwise Update fades it out and
    /// destroys it when closingTimer reaches 1.
    /// </summary>
    public virtual void Close()
    {
        canvasGroup.interactable = false;
        startingCanvasGroupAlpha = canvasGroup.alpha;
        startingRectScale = rectTransform.localScale.x;
        closingPreDelayTimer = new TimeSupplier(closingPreDelay);
        closingTimer = new TimeSupplier(CoreUILayout.closingDuration);
        opening = false;
        hiding = false;

        if (closingAnimation && !_hidden)
        {
            closing = true;
        }
        else
        {
            Destroy(gameObject);
        }
    }

	/// <summary>
	/// Empties the registry without destroying any objects. Later OnDestroy calls then find nothing
	/// to remove.
	/// </summary>
	public static void Reset ()
	{
		allUIObjects.Clear();
	}

    /// <summary>
    /// Fetches the two required components if they are missing. The hidden setter also calls this.
    /// </summary>
    protected virtual void OnEnable()
	{
		if(rectTransform==null)
		{
			rectTransform=GetComponent<RectTransform>();
		}

		if(canvasGroup==null)
		{
			canvasGroup=GetComponent<CanvasGroup>();
		}
	}




    protected virtual void OnDestroy()
	{
		allUIObjects.Remove(this);
    }


    /// <summary>
    /// Registration happens here rather than in OnEnable, so deactivating and reactivating the
    /// object does not add it twice.
    /// </summary>
    protected virtual void Start()
	{
		allUIObjects.Add(this);

		// An object that starts hidden snaps straight to the end state of a hide.
		if(hidden)
		{
			canvasGroup.blocksRaycasts=false;
			canvasGroup.interactable=false;
			canvasGroup.alpha=0;

			if(deactivateGameObjectWhenHidden) gameObject.SetActive(false);

			hidingTimer.percent=1;
			rectTransform.localScale=Vector3.one*0.9f;
		}
		else
		{
			// Scale is not set here. It stays as it is during the pre-delay, and the animation
			// then lerps it from 0.9 to 1.
			if(openingAnimation && Application.isPlaying)
			{
				canvasGroup.interactable=false;
				
				opening=true;

				canvasGroup.alpha=0;

				openingPreDelayTimer=new TimeSupplier(openingPreDelay);
			}
			else
			{
				canvasGroup.interactable=true;
				canvasGroup.alpha=1;

				rectTransform.localScale=Vector3.one;
			}
		}
    }

	protected virtual void Update () 
	{
        if (firstFullVisible && firstShowingHack > 0)
        {
            firstShowingHack--;
            canvasGroup.interactable = false;
            canvasGroup.interactable = true;
        }

        // Each branch waits for its pre-delay timer's percent to reach 1 before animating.
        if (opening)
        {
            if(openingPreDelayTimer.percent==1f)
            {
                float openingPercent = openingTimer.percent;
                float percent = Transition.EaseOutCubic(openingPercent);
                canvasGroup.alpha = percent;
                rectTransform.localScale = MathSupplier.LerpWithOverflow(Vector3.one * 0.9f, Vector3.one, percent);

                if (openingPercent == 1)
                {
                    opening = false;

                    canvasGroup.interactable = true;
                    firstFullVisible = true; 
                }
            }
		}
		else if(closing)
		{
            if (closingPreDelayTimer.percent == 1f)
            {

                float closingPercent = closingTimer.percent;

                float percent = Transition.EaseInCubic(closingPercent);
                // For example, closing from alpha 0.8 with an eased percent of 0.5 gives alpha
                // 0.4.
                canvasGroup.alpha = Mathf.Lerp(startingCanvasGroupAlpha, 0, percent);
                rectTransform.localScale = MathSupplier.LerpWithOverflow(Vector3.one * startingRectScale, Vector3.one * 0.9f, percent);

                if (closingPercent == 1)
                {
                    // Destroying the object triggers OnDestroy, which removes it from the
                    // registry.
                    Destroy(gameObject);
                }
            }
		}
		else if(hiding && hidingPreDelayTimer.percent==1f)
		{
			float hidingPercent=hidingTimer.percent;

			if(_hidden)
			{
				
				float percent = Transition.EaseInCubic(hidingPercent);
				canvasGroup.alpha = Mathf.Lerp(startingCanvasGroupAlpha, 0, percent);
				rectTransform.localScale = MathSupplier.LerpWithOverflow(Vector3.one * startingRectScale, Vector3.one * 0.9f, percent);
			}
			else
			{
				
				float percent = Transition.EaseOutCubic(hidingPercent);
				canvasGroup.alpha = Mathf.Lerp(startingCanvasGroupAlpha, 1, percent);
				rectTransform.localScale = MathSupplier.LerpWithOverflow(Vector3.one * startingRectScale, Vector3.one, percent);
			}

			// When a show finishes it turns interaction back on. When a hide finishes it may
			// deactivate the GameObject, which stops Update.
			if(hidingPercent==1)
			{
				hiding=false;

				if(!_hidden)
				{
					canvasGroup.interactable=true;
                    firstFullVisible = true; 
                }
				else if(deactivateGameObjectWhenHidden) gameObject.SetActive(false);
            }
		}

	}

    int firstShowingHack = 10;

}
