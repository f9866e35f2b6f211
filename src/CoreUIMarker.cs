/*
 * Draws one on-screen marker for a CoreMarker: a label that can shrink into a head icon and grow
 * back. Each LateUpdate copies the marker's text, visibility and projected position, and starts
 * the open or close animation when the marker's closed state flips; closeSwitchTimer drives that
 * animation. The scale is set by CoreUIMarkerManager, and clicks pass the marker's term to the
 * infobox and its event to the event system.
 */
using UnityEngine;

[ExecuteInEditMode]
public class CoreUIMarker : CoreUIObject
{
	public CoreMarker markerInstance;
	public CoreUITextSetter textSetter;
	public RectTransform textTransform;
	public RectTransform headTransform;
	public float scale = 1;

	public Rect displayRect = new Rect();

	bool useTerm;
	string text;
	string termID;

	public bool closingMarker;
	bool temporarilyVisible;

	bool beholdFromClosing;

	TimeSupplier closeSwitchTimer = new TimeSupplier(0.5f, false, 0.5f);

	/// <summary>
	/// Counts down in LateUpdate; only the first two calls turn the object off and on again.
	/// </summary>
	int quickHack = 2;

	/// <summary>
	/// Open and close animations are switched off before the base setup, and hidden is set while
	/// hidingAnimation is off, so the first state appears without animating.
	/// </summary>
	protected override void Start ()
	{
		openingAnimation = false;
		closingAnimation = false;

		base.Start();

		if(markerInstance)
		{
			UpdateTextSetter();

			headTransform.gameObject.SetActive(markerInstance.closed);
			textTransform.gameObject.SetActive(!markerInstance.closed);

			hidingAnimation = false;
			hidden = !markerInstance.drawMarker;
			hidingAnimation = true;
		}

		markerInstance.LateUpdate();
		Update();
	}

	public void MarkerClick()
	{
		if(markerInstance != null)
		{
			if(markerInstance.useTerm)
			{
				CoreLanguageTerm lt = CoreLanguage.GetLanguageTerm(markerInstance.termID);
				if(lt != CoreLanguageTerm.emptyTerm)
				{
					CoreUIMainInfoboxContent.languageTerm = lt;
				}
			}

			if(markerInstance.isEventDispatcher)
			{
				CoreEventSystem.DispatchEvent(markerInstance.eventToDispatch);
			}
		}

		// Keeps a temporarily opened marker open through the release of this click.
		if(temporarilyVisible)
		{beholdFromClosing = true;}
	}

	public void ClosedMarkerClick()
	{
		temporarilyVisible = true;
		closingMarker = false;
		closeSwitchTimer.percent = 0;
		headTransform.gameObject.SetActive(true);
		textTransform.gameObject.SetActive(true);

		beholdFromClosing = true;
	}

	void UpdateTextSetter()
	{
		termID = markerInstance.termID;
		text = markerInstance.text;
		useTerm = markerInstance.useTerm;

		if(useTerm)
		{
			textSetter.SetTermText(termID);
		}
		else
		{
			textSetter.SetNormalText(text);
		}
	}

	protected void LateUpdate ()
	{
		if(markerInstance)
		{
			if(quickHack-- > 0)
			{
				base.gameObject.SetActive(false);
				base.gameObject.SetActive(true);
			}

			// Text is pushed only when the source fields differ from the cached copies.
			if((useTerm != markerInstance.useTerm) || (text != markerInstance.text) || (termID != markerInstance.termID))
			{
				UpdateTextSetter();
			}

			markerInstance.LateUpdate();

			Vector2 pos2D = markerInstance.position2D;
			// Maps the position into the container: x 960, with displayRect x 0, width 960 and
			// Screen.width 1920, gives 480.
			pos2D.x = (pos2D.x + displayRect.x) * displayRect.width / Screen.width;
			pos2D.y = (pos2D.y + displayRect.y) * displayRect.height / Screen.height;
			rectTransform.anchoredPosition = pos2D;

			hidden = !markerInstance.drawMarker;

			if(temporarilyVisible)
			{
				// A mouse release ends temporary visibility unless a marker click came before it;
				// in that case the release only clears the hold.
				if(Input.GetMouseButtonUp(0))
				{
					if(!beholdFromClosing)
					{temporarilyVisible = false;}

					beholdFromClosing = false;
				}
			}
			else if((markerInstance.closed && !closingMarker) || (!markerInstance.closed && closingMarker))
			{
				closingMarker = markerInstance.closed;
				// Mirrors the timer so a reversed animation resumes from the matching point: 0.3
				// of the way into closing becomes 0.7 of the way into opening.
				closeSwitchTimer.percent = 1 - closeSwitchTimer.percent;
				headTransform.gameObject.SetActive(true);
				textTransform.gameObject.SetActive(true);
			}

			if(closeSwitchTimer.isRunning)
			{
				float prog = closeSwitchTimer.percent;

				if(closingMarker)
				{
					headTransform.localScale = Vector3.one * scale * Transition.Calc(Trans.SQUARE_OUT, 0, prog);
					textTransform.localScale = Vector3.one * scale * (1 - Mathf.Min(1, Transition.Calc(Trans.QUAD_IN, 1, prog*2)));
					textTransform.localEulerAngles = new Vector3(0, 0, 60 * Transition.Calc(Trans.BACK_OUT, 0, prog));

					if(closeSwitchTimer.percent == 1)
					{
						textTransform.gameObject.SetActive(false);
					}
				}
				else
				{
					headTransform.localScale = Vector3.one * scale * (1 - Transition.Calc(Trans.HORIZONTAL_TRIANGLE_IN, 1, prog));
					textTransform.localScale = Vector3.one * scale * Transition.Calc(Trans.CIRCULAR_OUT, 0, prog);
					textTransform.localEulerAngles = new Vector3(0, 0, 90 * (1 - Transition.Calc(Trans.SQUARE_OUT, 0, prog)));

					if(closeSwitchTimer.percent == 1)
					{
						headTransform.gameObject.SetActive(false);
					}
				}
			}
			else
			{
				if(markerInstance.scalable)
				{
					// A NaN scale comes from the manager's 0/0 when the scaled markers share one
					// distance; it leaves the previous scale in place.
					if(!float.IsNaN(scale))
					{
						headTransform.localScale = Vector3.one * scale;
						textTransform.localScale = Vector3.one * scale;
					}
				}
				else
				{
					headTransform.localScale = Vector3.one;
					textTransform.localScale = Vector3.one;
				}
			}


		}

	}

}
