/*
 * Sizes UI elements from a shared layout unit, the screen size or a reference rectangle. Each
 * instance registers in a static list on Start and leaves it on destroy, so UpdateAllSetter can
 * recompute every live instance at once. Update runs each frame, also in the editor, and calls
 * UpdateLayout only when the screen or reference size changed, a square rule is not met,
 * updateRequest is set or updateEveryFrame is on. UpdateLayout then writes the RectTransform, the
 * LayoutElement and the LayoutGroup in that order, all from the same layoutSize.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

[ExecuteInEditMode]
public class CoreUILayoutSetter : MonoBehaviour
{
	/// <summary>
	/// Holds every started setter; Start checks for the instance before adding it, so it is not
	/// added twice.
	/// </summary>
	public static List<CoreUILayoutSetter> allSetter = new List<CoreUILayoutSetter>();

	public static void UpdateAllSetter()
	{
		for(int i=0; i<allSetter.Count; i++)
		{
			allSetter[i].UpdateLayout();
		}
	}

	/// <summary>
	/// Makes every Update call UpdateLayout, whatever the change checks find.
	/// </summary>
	public bool updateEveryFrame = false;
	public bool useLayoutScaler;
	/// <summary>
	/// Passed to CoreUILayout.GetScaledLayoutSize when useLayoutScaler is on; otherwise the plain
	/// CoreUILayout.layoutSize is used.
	/// </summary>
	public int layoutScalerIndex;

	public RectTransform rectTransform;
	public bool setRectTransform;
	public bool rectTransformUsePercentValues;
	public bool rectTransformUseScreenSize = true;
	public RectTransform rectTransformSizeReference;
	public bool setRectTransformWidth;
	public bool setRectTransformHeight;
	public bool setRectTransformOffset;
	/// <summary>
	/// Factor on the chosen base: a fraction of the screen or reference size in percent mode,
	/// otherwise a count of layout units. With layoutSize 10 and a multi of 3, the side becomes 30.
	/// </summary>
	public float rectTransformWidthMulti = 1;
	public float rectTransformHeightMulti = 1;
	public float rectTransformOffsetTopMulti;
	public float rectTransformOffsetBottomMulti;
	public float rectTransformOffsetLeftMulti;
	public float rectTransformOffsetRightMulti;
	public bool setRectTransformWidthByHeight;
	public bool setRectTransformHeightByWidth;

	public LayoutElement layoutElement;
	public bool setLayoutElement = true;
	public bool usePercentValues;
	public bool useScreenSize = true;
	public RectTransform sizeReference;
	public bool setMinWidth;
	public bool setMinHeight;
	public bool setPreferredWidth;
	public bool setPreferredHeight;
	public float widthMulti = 1;
	public float heightMulti = 1;
	public bool setWidthByHeight;
	public bool setHeightByWidth;

	public LayoutGroup layoutGroup;
	public bool setLayoutGroup;
	public float layoutGroupTopPadding;
	public float layoutGroupBottomPadding;
	public float layoutGroupLeftPadding;
	public float layoutGroupRightPadding;
	public Vector2 layoutGroupSpacing = Vector2.zero;

	/// <summary>
	/// One-shot flag: the next Update calls UpdateLayout, which clears it.
	/// </summary>
	public bool updateRequest;

	Rect rectTransformReferenceRect;
	Rect layoutElementReferenceRect;
	/// <summary>
	/// Shared by the RectTransform and LayoutElement screen checks. The second check runs only when
	/// the first found no change, so refreshing this value in the first check never hides a pending
	/// update.
	/// </summary>
	Vector2 lastScreenSize;
	Rect lastRectTransformReferenceRect;
	Rect lastLayoutElementReferenceRect;

	Vector2 lastRectTransformSize;

	bool update;

	public void Start()
	{
		if(!allSetter.Contains(this))
		{allSetter.Add(this);}

		// Update seeds the last-seen sizes; UpdateLayout then runs anyway, because the first check
		// may report no change.
		Update();
		UpdateLayout();
	}

	public void OnDestroy()
	{
		if(allSetter.Contains(this))
		{allSetter.Remove(this);}
	}

	public void Update()
	{
		update = false;

		if(setRectTransform && (rectTransform != null))
		{
			if(rectTransformUsePercentValues)
			{
				if(rectTransformUseScreenSize)
				{
					if((Screen.width != lastScreenSize.x) || (Screen.height != lastScreenSize.y))
					{
						lastScreenSize = new Vector2(Screen.width, Screen.height);
						update = true;
					}
				}
				else
				{
					if(rectTransformSizeReference != null)
					{
						if((lastRectTransformReferenceRect.width != rectTransformSizeReference.rect.width) || (lastRectTransformReferenceRect.height != rectTransformSizeReference.rect.height))
						{
							lastRectTransformReferenceRect = rectTransformSizeReference.rect;
							update = true;
						}
					}
				}
			}

			if(setRectTransformWidthByHeight || setRectTransformHeightByWidth)
			{
				// A square rule keeps requesting layout on every frame until width and height
				// match.
				if(rectTransform.rect.height != rectTransform.rect.width)
				{
					update = true;
				}
			}
		}

		// The LayoutElement checks are skipped once an update is already due.
		if(!update)
		{
			if(setLayoutElement && (layoutElement != null))
			{
				if(usePercentValues)
				{
					if(useScreenSize)
					{
						if((Screen.width != lastScreenSize.x) || (Screen.height != lastScreenSize.y))
						{
							lastScreenSize = new Vector2(Screen.width, Screen.height);
							update = true;
						}
					}
					else
					{
						if(sizeReference != null)
						{
							if((lastLayoutElementReferenceRect.width != sizeReference.rect.width) || (lastLayoutElementReferenceRect.height != sizeReference.rect.height))
							{
								lastLayoutElementReferenceRect = sizeReference.rect;
								update = true;
							}
						}
					}
				}

				if(setWidthByHeight || setHeightByWidth)
				{
					Rect r = (layoutElement.transform as RectTransform).rect;
					if(r.width != r.height)
					{
						update = true;
					}
				}
			}
		}

		if(update || updateRequest || updateEveryFrame)
		{
			UpdateLayout();
		}
	}

	public void UpdateLayout()
	{
		updateRequest = false;

		// Outside play mode the layout unit is fixed at 10 and CoreUILayout is not read.
		float layoutSize = 10;
		if(Application.isPlaying)
		{
			layoutSize = useLayoutScaler ? CoreUILayout.GetScaledLayoutSize(layoutScalerIndex) : CoreUILayout.layoutSize;
		}

		if(setRectTransform && (rectTransform != null))
		{
			if(rectTransformUsePercentValues)
			{
				if(rectTransformUseScreenSize)
				{
					// With Screen.width 1920 and a width multi of 0.5, the width becomes 960. A
					// side whose flag is off keeps its current sizeDelta.
					rectTransform.sizeDelta = new Vector2(setRectTransformWidth ? (Screen.width * rectTransformWidthMulti) : rectTransform.sizeDelta.x, setRectTransformHeight ? (Screen.height * rectTransformHeightMulti) : rectTransform.sizeDelta.y);
				}
				else
				{
					// Without a reference, this mode writes nothing.
					if(rectTransformSizeReference != null)
					{
						rectTransform.sizeDelta = new Vector2(setRectTransformWidth ? (rectTransformSizeReference.rect.width * rectTransformWidthMulti) : rectTransform.sizeDelta.x, setRectTransformHeight ? (rectTransformSizeReference.rect.height * rectTransformHeightMulti) : rectTransform.sizeDelta.y);
					}
				}
			}
			else
			{
				rectTransform.sizeDelta = new Vector2(setRectTransformWidth ? (layoutSize * rectTransformWidthMulti) : rectTransform.sizeDelta.x, setRectTransformHeight ? (layoutSize * rectTransformHeightMulti) : rectTransform.sizeDelta.y);
			}

			// Applied after the size above. With both square flags on, sizeDelta (30, 50) becomes
			// (50, 50) in the first step and stays so in the second.
			if(setRectTransformWidthByHeight)
			{
				rectTransform.sizeDelta = new Vector2(rectTransform.sizeDelta.y, rectTransform.sizeDelta.y);
			}

			if(setRectTransformHeightByWidth)
			{
				rectTransform.sizeDelta = new Vector2(rectTransform.sizeDelta.x, rectTransform.sizeDelta.x);
			}

			// Offsets are applied last and, as corner offsets from the anchors, override the size
			// set above. Each is scaled by its side's multi and by the layout unit: left multi 2,
			// width multi 1 and layoutSize 10 give offsetMin.x 20. Right and top are negated so
			// they inset from the far edges.
			if(setRectTransformOffset)
			{
				rectTransform.offsetMin = new Vector2((rectTransformOffsetLeftMulti * rectTransformWidthMulti) * layoutSize, (rectTransformOffsetBottomMulti * rectTransformHeightMulti) * layoutSize);
				rectTransform.offsetMax = new Vector2((-rectTransformOffsetRightMulti * rectTransformWidthMulti) * layoutSize, (-rectTransformOffsetTopMulti * rectTransformHeightMulti) * layoutSize);
			}
		}

		if(setLayoutElement && (layoutElement != null))
		{
			if(usePercentValues)
			{
				if(useScreenSize)
				{
					if(setPreferredWidth)
					{
						layoutElement.preferredWidth = Screen.width * widthMulti;
					}
					if(setPreferredHeight)
					{
						layoutElement.preferredHeight = Screen.height * heightMulti;
					}
					
					if(setMinWidth)
					{
						layoutElement.minWidth = Screen.width * widthMulti;
					}
					if(setMinHeight)
					{
						layoutElement.minHeight = Screen.height * heightMulti;
					}
				}
				else
				{
					if(sizeReference != null)
					{
						if(setPreferredWidth)
						{
							layoutElement.preferredWidth = sizeReference.rect.width * widthMulti;
						}
						if(setPreferredHeight)
						{
							layoutElement.preferredHeight = sizeReference.rect.height * heightMulti;
						}
						
						if(setMinWidth)
						{
							layoutElement.minWidth = sizeReference.rect.width * widthMulti;
						}
						if(setMinHeight)
						{
							layoutElement.minHeight = sizeReference.rect.height * heightMulti;
						}
					}
				}
			}
			else
			{
				if(setPreferredWidth)
				{
					layoutElement.preferredWidth = layoutSize * widthMulti;
				}
				if(setPreferredHeight)
				{
					layoutElement.preferredHeight = layoutSize * heightMulti;
				}
				
				if(setMinWidth)
				{
					layoutElement.minWidth = layoutSize * widthMulti;
				}
				if(setMinHeight)
				{
					layoutElement.minHeight = layoutSize * heightMulti;
				}
			}

			// These overwrite any preferred size set above with the element's current sizeDelta on
			// the other axis.
			if(setWidthByHeight)
			{
				layoutElement.preferredWidth = (layoutElement.transform as RectTransform).sizeDelta.y;
			}

			if(setHeightByWidth)
			{
				layoutElement.preferredHeight = (layoutElement.transform as RectTransform).sizeDelta.x;
			}
		}

		if(setLayoutGroup)
		{
			if(layoutGroup != null)
			{
				// Horizontal and vertical groups use only the x of layoutGroupSpacing. Grid cells
				// reuse the LayoutElement flags and multis for their size.
				if(layoutGroup is HorizontalOrVerticalLayoutGroup)
				{
					(layoutGroup as HorizontalOrVerticalLayoutGroup).spacing = layoutGroupSpacing.x * layoutSize;
				}
				else if(layoutGroup is GridLayoutGroup)
				{
					(layoutGroup as GridLayoutGroup).spacing = layoutGroupSpacing * layoutSize;
					(layoutGroup as GridLayoutGroup).cellSize = new Vector2(setPreferredWidth ? (layoutSize * widthMulti) : (layoutGroup as GridLayoutGroup).cellSize.x, setPreferredHeight ? (layoutSize * heightMulti) : (layoutGroup as GridLayoutGroup).cellSize.y);
				}

				// Padding is truncated to whole pixels: 0.25 units at layoutSize 10 gives 2, not
				// 3.
				layoutGroup.padding = new RectOffset((int)(layoutGroupLeftPadding * layoutSize), (int)(layoutGroupRightPadding * layoutSize), (int)(layoutGroupTopPadding * layoutSize), (int)(layoutGroupBottomPadding * layoutSize));
			}
		}

	}
}
