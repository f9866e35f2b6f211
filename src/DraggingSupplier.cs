/*
 * Keeps a dragged position at a fixed offset from the mouse cursor.
 */
using UnityEngine;

public class DraggingSupplier
{
    #region variables
    private Vector2 origin;
    private Vector2 mouseDistanceToOrigin;
    private bool _isdragging;

    #endregion

    #region access_functions
    public bool isDragging { get { return _isdragging; } }
    public Vector2 draggingPosition { get { return new Vector2(Input.mousePosition.x, Input.mousePosition.y) - mouseDistanceToOrigin; } }
    #endregion

    #region control_functions
    public void StartDrag(Vector2 origin)
    {
        // Example: origin (100,50) with the mouse at (110,60) stores (10,10); the mouse at
        // (200,100) then gives draggingPosition (190,90).
        this.mouseDistanceToOrigin = new Vector2(Input.mousePosition.x, Input.mousePosition.y) - origin;
        _isdragging = true;
    }

    public void StopDrag()
    {
        _isdragging = false;
    }
    #endregion
}
