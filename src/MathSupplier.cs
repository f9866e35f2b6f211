/*
 * Fraction-of-range and unclamped interpolation helpers.
 */
using UnityEngine;

public static class MathSupplier
{
    #region percentages
    /// <summary>
    /// 5 in 0..10 gives 0.5; 15 gives -1, or 1 with clamp.
    /// </summary>
    public static float GetPercentBetween(float value, float start, float end, bool clamp = false)
    {
        float percent = (value - start) / (end - start);

        if (clamp)
            return Mathf.Clamp01(percent);
        else
            return (percent < 0f || percent > 1f) ? -1f : percent;
    }

    /// <summary>
    /// Same fraction through out, with a flag for whether it lies in [0, 1]; with clamp any finite
    /// ratio returns true.
    /// </summary>
    public static bool GetPercentBetween(float value, float start, float end, out float percent, bool clamp = false)
    {
        percent = (value - start) / (end - start);

        if (clamp)
            percent = Mathf.Clamp01(percent);

        return (percent >= 0 && percent <= 1);
    }
    #endregion

    public static Vector2 LerpWithOverflow(Vector2 vector1, Vector2 vector2, float percent)
    {
        // percent is not clamped: (0,0) to (10,0) at 1.5 gives (15,0).
        return vector1 * (1 - percent) + vector2 * percent;
    }

    public static Vector3 LerpWithOverflow(Vector3 vector1, Vector3 vector2, float percent)
    {
        return vector1 * (1 - percent) + vector2 * percent;
    }
}
