/*
 * Static UI helpers: snapping anchors to a rect's corners, instantiating under a parent, clearing
 * the EventSystem selection and measuring an image's displayed size.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;


public class CoreUISupplier : MonoBehaviour
{
	
	/// <summary>
	/// Moves the anchors to where the rect's corners currently sit, with offsets converted to
	/// fractions of the parent's size, so the rect then stretches in proportion. For example, with
	/// a parent 200 wide, anchorMin.x 0 and offsetMin.x 50 become anchorMin.x 0.25 with offset 0.
	/// The parent must be a RectTransform with non-zero width and height.
	/// </summary>
	public static void SnapAnchorsToCorners (RectTransform rectTransform)
	{
		RectTransform parent = rectTransform.parent as RectTransform;
		
		Vector2 minAnchor = new Vector2
			(
				rectTransform.anchorMin.x + rectTransform.offsetMin.x / parent.rect.width,
				rectTransform.anchorMin.y + rectTransform.offsetMin.y / parent.rect.height
				);
		Vector2 maxAnchor = new Vector2
			(
				rectTransform.anchorMax.x + rectTransform.offsetMax.x / parent.rect.width,
				rectTransform.anchorMax.y + rectTransform.offsetMax.y / parent.rect.height
				);
		
		rectTransform.anchorMin = minAnchor;
		rectTransform.anchorMax = maxAnchor;
		
		rectTransform.offsetMin = rectTransform.offsetMax = Vector2.zero;
	}



    // - GameObject -

    public static GameObject InstantiateObject(GameObject gameObject, Transform parent, bool resetMinMaxOffset = false)
    {

        GameObject instanceObject = GameObject.Instantiate(gameObject);
        // Passing true keeps the world position, so the local values are recalculated relative to
        // the new parent.
        instanceObject.transform.SetParent(parent,true); 
        if(resetMinMaxOffset && instanceObject.transform is RectTransform)
        {
            (instanceObject.transform as RectTransform).offsetMin=Vector2.zero;
            (instanceObject.transform as RectTransform).offsetMax = Vector2.zero;
        }
        return instanceObject;

    }

    // - UI -

    // InstantiateObject
    public static T InstantiateObject<T>(GameObject gameObject, Transform parent, bool resetMinMaxOffset = false) where T : Component
    {
        GameObject instanceObject = GameObject.Instantiate(gameObject);
        instanceObject.transform.SetParent(parent,true);
        // Unlike the non-generic overload, this one forces local scale to 1. It returns the first
        // T on the instance or its children, or null if there is none.
        if (instanceObject.transform.localScale != Vector3.one)
        {
            instanceObject.transform.localScale = Vector3.one;
        }

        if (resetMinMaxOffset && instanceObject.transform is RectTransform)
        {
            (instanceObject.transform as RectTransform).offsetMin = Vector2.zero;
            (instanceObject.transform as RectTransform).offsetMax = Vector2.zero;
        }

        return instanceObject.GetComponentInChildren<T>();

    }

    public static void RemoveNavigationSelection ()
	{
		EventSystem.current.SetSelectedGameObject(null,null);
	}


    public static Vector2 GetDisplayedImageSize(Image image)
    {
        
        Rect r = image.rectTransform.rect;

        // With preserveAspect on, the rect is shrunk to fit the sprite bounds' ratio, so the image
        // needs a sprite.
        if(image.preserveAspect)
        {
            Vector3 scales=image.sprite.bounds.size;
            r = RectSupplier.FittingInsideWithoutRatioLost(scales.x,scales.y, r);
        }
        return new Vector2(r.width, r.height);
    }

}
