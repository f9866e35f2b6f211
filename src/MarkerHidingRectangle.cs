/*
 * Wraps one Rect, initialized to all zeros, in a reference type.
 */
using UnityEngine;

public class MarkerHidingRectangle
{

    public Rect rect = new Rect();
}
