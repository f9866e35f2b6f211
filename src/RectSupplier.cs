/*
 * Rect helpers: MouseInside tests the mouse's screen position. The fit scales width by height to
 * fit inside rect, keeps the ratio and centres the result: 200×100 in 100×100 gives 100×50 at y +
 * 25.
 */
using UnityEngine;

public static class RectSupplier
{
    public static bool MouseInside(Rect rect)
    {
        return rect.Contains(Input.mousePosition);
    }

    public static Rect FittingInsideWithoutRatioLost(float width, float height, Rect rect)
    {
        float scale = Mathf.Min(rect.width / width, rect.height / height);
        float fittingWidth = width * scale;
        float fittingHeight = height * scale;
        return new Rect(rect.x + (rect.width - fittingWidth) / 2f, rect.y + (rect.height - fittingHeight) / 2f, fittingWidth, fittingHeight);
    }
}
