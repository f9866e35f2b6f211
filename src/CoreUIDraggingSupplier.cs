/*
 * Lets the player drag the enclosing CoreUIInfobox by pressing on this object's rectangle. A press
 * inside it while draggingPossible is set stores the infobox's anchors and starts the
 * DraggingSupplier. Each later frame shifts both anchors by the drag offset, turned into a
 * fraction of the parent's size. The drag stops when the button is released or draggingPossible is
 * cleared.
 */
using UnityEngine;

public class CoreUIDraggingSupplier : MonoBehaviour
{
    public bool draggingPossible;

    private DraggingSupplier draggingSupplier = new DraggingSupplier();
    private RectTransform draggedTransform;
    private Vector2 startAnchorMin, startAnchorMax;

    void Update()
    {
        if (draggingSupplier.isDragging)
        {
            if (!Input.GetMouseButton(0) || !draggingPossible)
            {
                draggingSupplier.StopDrag();
                return;
            }
            Rect parentRect = (draggedTransform.parent as RectTransform).rect;
            Vector3 parentScale = draggedTransform.parent.lossyScale;
            Vector2 offset = draggingSupplier.draggingPosition;
            // Anchors are fractions of the parent, so the offset is divided by the parent's scaled
            // size: with a parent 800 wide at scale 1, an offset of 80 moves both anchors by 0.1.
            offset = new Vector2(offset.x / (parentRect.width * parentScale.x), offset.y / (parentRect.height * parentScale.y));
            draggedTransform.anchorMin = startAnchorMin + offset;
            draggedTransform.anchorMax = startAnchorMax + offset;
        }
        else if (draggingPossible && Input.GetMouseButtonDown(0) && RectTransformUtility.RectangleContainsScreenPoint(transform as RectTransform, Input.mousePosition, null))
        {
            // The moved transform is the infobox above this object, not this object; this object
            // only supplies the grab area. The offset is added to the anchors stored here, so it
            // does not build up from frame to frame.
            draggedTransform = GetComponentInParent<CoreUIInfobox>().transform as RectTransform;
            startAnchorMin = draggedTransform.anchorMin;
            startAnchorMax = draggedTransform.anchorMax;
            draggingSupplier.StartDrag(Vector2.zero);
        }
    }
}
