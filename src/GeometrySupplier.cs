/*
 * Static helpers for angles, lines, circles, camera view sizes and small vector edits. Degree
 * helpers wrap angles into [0,360) or [-180,180) and shift an angle by one turn to sit near a
 * goal; LerpAngleRange and LerpToFullAngleRange combine those with the angle-crossing test to
 * animate angular ranges. CircleByPoints solves a 3 by 4 linear system through the private
 * Gauss–Jordan routine GLSL.
 */
using System.Runtime.CompilerServices;
using System.Collections.Generic;

using UnityEngine;

public static class GeometrySupplier
{
    /// <summary>
    /// Stretch ratio depending on where the origin of the scaling is found, it's a percentage and not an absolute value
    /// </summary>
    public static float GetStretchRatio(float newOriginPercent)
    {
        // Examples: 0.25 gives 1 + 2 * (0.25 / 0.5) = 2, 0 gives 1, and anything from 0.5 up gives
        // 1.
        if (newOriginPercent >= 0.5f)
            return 1;

        return 1 + 2 * (newOriginPercent / (1 - 2 * newOriginPercent));
    }

    public static float VectorToRadian(Vector2 vector)
    {
        // Radians in [-π, π] from the +x axis: (0,1) gives π/2.
        return Mathf.Atan2(vector.y, vector.x);
    }

    public static Vector2 RadianToVector(float rad, float radius)
    {
        return new Vector2(Mathf.Cos(rad) * radius, Mathf.Sin(rad) * radius);
    }

    public static void RadianToVector(ref Vector3 vector, float rad, float radius)
    {
        vector.x = Mathf.Cos(rad) * radius;
        vector.y = Mathf.Sin(rad) * radius;
    }

    public static Vector2 GetPointOnLineByX(Vector2 lineStart, Vector2 lineEnd, float x)
    {
        // Slope-intercept form y = m*x + b with b = (x2*y1 - x1*y2) / dx; the line (0,0)-(2,4) at
        // x = 1 gives (1,2). Equal x values divide by zero.
        return new Vector2(x, (lineEnd.y - lineStart.y) / (lineEnd.x - lineStart.x) * x + (lineEnd.x * lineStart.y - lineStart.x * lineEnd.y) / (lineEnd.x - lineStart.x));
    }

    public static Vector2 GetPointOnLineByY(Vector2 lineStart, Vector2 lineEnd, float y)
    {
        // Inverts it as x = (y - b) * dx / dy: the same line at y = 2 gives (1,2).
        return new Vector2((y - (lineEnd.x * lineStart.y - lineStart.x * lineEnd.y) / (lineEnd.x - lineStart.x)) * (lineEnd.x - lineStart.x) / (lineEnd.y - lineStart.y), y);
    }

    /// <summary>
    /// When minAngle &gt; maxAngle the allowed range wraps past 360, so only angles strictly
    /// between maxAngle and minAngle are outside and snap to the nearer bound. With min 300 and max
    /// 60: 100 becomes 60, 250 becomes 300, 20 and -20 are kept.
    /// </summary>
    public static float ClampAngle(float angle, float minAngle, float maxAngle)
    {
        if (minAngle == maxAngle)
            return minAngle;

        if (minAngle < maxAngle)
            return Mathf.Clamp(angle, minAngle, maxAngle);
        else if (angle > maxAngle && angle < minAngle)
            return (angle < maxAngle + (minAngle - maxAngle) * 0.5f) ? maxAngle : minAngle;

        return angle;
    }

    public static float GetAngleCenter(float minAngle, float maxAngle)
    {
        // A wrapping range averages to the wrong side, so 180 is added: 300 and 60 give 180, then
        // 0.
        float center = (minAngle + maxAngle) * 0.5f;

        if (minAngle > maxAngle)
            center += 180f;

        center %= 360f;

        return center;
    }

    public static float ModToNearestAngle(float angleToMod, float goalAngle)
    {
        // Shifts at most one turn to get within 180 of the goal: 350 toward 10 becomes -10.
        if (goalAngle - angleToMod > 180f)
            angleToMod += 360f;
        else if (goalAngle - angleToMod < -180f)
            angleToMod -= 360f;

        return angleToMod;
    }

    public static Vector3 ModToNearestEuler(Vector3 eulerAnglesToMod, Vector3 goalEulerAngles)
    {
        if (goalEulerAngles.x - eulerAnglesToMod.x > 180f)
            eulerAnglesToMod.x += 360f;
        else if (goalEulerAngles.x - eulerAnglesToMod.x < -180f)
            eulerAnglesToMod.x -= 360f;

        if (goalEulerAngles.y - eulerAnglesToMod.y > 180f)
            eulerAnglesToMod.y += 360f;
        else if (goalEulerAngles.y - eulerAnglesToMod.y < -180f)
            eulerAnglesToMod.y -= 360f;

        if (goalEulerAngles.z - eulerAnglesToMod.z > 180f)
            eulerAnglesToMod.z += 360f;
        else if (goalEulerAngles.z - eulerAnglesToMod.z < -180f)
            eulerAnglesToMod.z -= 360f;

        return eulerAnglesToMod;
    }

    public static Vector2 ModToNearestEuler(Vector2 eulerAnglesToMod, Vector3 goalEulerAngles)
    {
        if (goalEulerAngles.x - eulerAnglesToMod.x > 180f)
            eulerAnglesToMod.x += 360f;
        else if (goalEulerAngles.x - eulerAnglesToMod.x < -180f)
            eulerAnglesToMod.x -= 360f;

        if (goalEulerAngles.y - eulerAnglesToMod.y > 180f)
            eulerAnglesToMod.y += 360f;
        else if (goalEulerAngles.y - eulerAnglesToMod.y < -180f)
            eulerAnglesToMod.y -= 360f;

        return eulerAnglesToMod;
    }

    public static float AngleMod360(float angle)
    {
        // C# % keeps a negative sign, so negatives add whole turns instead: -30 becomes 330, -720
        // becomes 0.
        if (angle < 0f)
            return angle + Mathf.Ceil(angle / -360f) * 360f;

        return angle % 360f;
    }

    public static Vector2 EulerMod360(Vector2 euler)
    {
        if (euler.x < 0f)
            euler.x += Mathf.Ceil(euler.x / -360f) * 360f;
        else
            euler.x %= 360f;

        if (euler.y < 0f)
            euler.y += Mathf.Ceil(euler.y / -360f) * 360f;
        else
            euler.y %= 360f;

        return euler;
    }

    public static Vector3 EulerMod360(Vector3 euler)
    {
        if (euler.x < 0f)
            euler.x += Mathf.Ceil(euler.x / -360f) * 360f;
        else
            euler.x %= 360f;

        if (euler.y < 0f)
            euler.y += Mathf.Ceil(euler.y / -360f) * 360f;
        else
            euler.y %= 360f;

        if (euler.z < 0f)
            euler.z += Mathf.Ceil(euler.z / -360f) * 360f;
        else
            euler.z %= 360f;

        return euler;
    }

    public static float AngleModMinus180(float angle)
    {
        // 190 becomes 370, wraps to 10, and returns -170, giving [-180, 180).
        angle += 180f;

        if (angle < 0f)
            angle += Mathf.Ceil(angle / -360f) * 360f;
        else
            angle %= 360f;

        return angle - 180f;
    }

    public static bool AngleMovementsIntersect(float angleAStart, float angleAEnd, float angleBStart, float angleBEnd)
    {
        // Both angles move linearly over a shared s from 0 to 1 and meet at s = (bStart - aStart)
        // / DAB. A 0→100 and B 50→0 give DAB 150 and s = 1/3, so true. Equal speeds and meeting
        // exactly at s = 0 or 1 return false.
        float DAB = (angleAEnd - angleAStart) - (angleBEnd - angleBStart);

        if (DAB == 0f)
            return false;

        return (angleBStart - angleAStart) / DAB < 1 && (angleBStart - angleAStart) / DAB > 0;
    }

    public static bool AngleMovementsIntersect360(float angleAStart, float angleAEnd, float angleBStart, float angleBEnd)
    {
        // The shifted copies catch crossings across the 0/360 seam.
        return AngleMovementsIntersect(angleAStart, angleAEnd, angleBStart, angleBEnd) ||
            AngleMovementsIntersect(angleAStart + 360, angleAEnd + 360, angleBStart, angleBEnd) ||
            AngleMovementsIntersect(angleAStart - 360, angleAEnd - 360, angleBStart, angleBEnd);
    }

    /// <summary>
    /// Moves each end of range A toward the matching end of B by t and returns the wrapped (start,
    /// end). Each end may go the short or long way, chosen so the ends do not pass each other and
    /// turn the range inside out.
    /// </summary>
    public static Vector2 LerpAngleRange(float rangeAStart, float rangeAEnd, float rangeBStart, float rangeBEnd, float t)
    {
        rangeAStart = GeometrySupplier.AngleMod360(rangeAStart);
        rangeAEnd = GeometrySupplier.AngleMod360(rangeAEnd);
        rangeBStart = GeometrySupplier.AngleMod360(rangeBStart);
        rangeBEnd = GeometrySupplier.AngleMod360(rangeBEnd);

        bool isNullA = (rangeAStart == rangeAEnd);
        bool isNullB = (rangeBStart == rangeBEnd);

        // Lifting B, or lowering A when B has zero width, puts each delta d in [0, 360): d moves
        // an end upward, d - 360 downward.
        if (!isNullB)
        {
            if (rangeBStart < rangeAStart)
                rangeBStart += 360f;
            if (rangeBEnd < rangeAEnd)
                rangeBEnd += 360f;
        }
        else
        {
            if (rangeAStart > rangeBStart)
                rangeAStart -= 360;
            if (rangeAEnd > rangeBEnd)
                rangeAEnd -= 360;
        }

        float angleAStartLerp = rangeBStart - rangeAStart;
        float angleAStartLerp360 = angleAStartLerp - 360f;

        float angleAEndLerp = rangeBEnd - rangeAEnd;
        float angleAEndLerp360 = angleAEndLerp - 360f;

        float angleAStartLerpRad,
            angleAEndLerpRad;

        if (isNullA || isNullB)
        {
            // A at 0 opening into B 300..60 gets deltas -60 and 60, growing evenly from 0.
            if (isNullA && rangeBStart > rangeBEnd)
            {
                angleAStartLerpRad = angleAStartLerp360;
                angleAEndLerpRad = angleAEndLerp;
            }
            else if (isNullB && rangeAStart > rangeAEnd)
            {
                // The reverse: A 300..60 closing onto B at 0 gets 60 and -60.
                angleAStartLerpRad = angleAStartLerp;
                angleAEndLerpRad = angleAEndLerp360;
            }
            else if (Mathf.Abs(angleAStartLerp) + Mathf.Abs(angleAEndLerp) < Mathf.Abs(angleAStartLerp360) + Mathf.Abs(angleAEndLerp360))
            {
                angleAStartLerpRad = angleAStartLerp;
                angleAEndLerpRad = angleAEndLerp;
            }
            else
            {
                angleAStartLerpRad = angleAStartLerp360;
                angleAEndLerpRad = angleAEndLerp360;
            }
        }
        else
        {
            // Each end prefers its shorter path; Other keeps the alternative. A tie at 180 picks d
            // - 360.
            float angleAStartLerpAbs = (Mathf.Abs(angleAStartLerp) < Mathf.Abs(angleAStartLerp360)) ? angleAStartLerp : angleAStartLerp360;
            float angleAStartLerpOther = (angleAStartLerpAbs == angleAStartLerp) ? angleAStartLerp360 : angleAStartLerp;

            float angleAEndLerpAbs = (Mathf.Abs(angleAEndLerp) < Mathf.Abs(angleAEndLerp360)) ? angleAEndLerp : angleAEndLerp360;
            float angleAEndLerpOther = (angleAEndLerpAbs == angleAEndLerp) ? angleAEndLerp360 : angleAEndLerp;

            // If the shortest paths cross, the end whose longer path costs less extra switches to
            // it, the start on a tie.
            if (GeometrySupplier.AngleMovementsIntersect360(rangeAStart, rangeAStart + angleAStartLerpAbs, rangeAEnd, rangeAEnd + angleAEndLerpAbs))
            {
                bool isAbsTakedA = (Mathf.Abs(angleAStartLerpOther) - Mathf.Abs(angleAStartLerpAbs) <= Mathf.Abs(angleAEndLerpOther) - Mathf.Abs(angleAEndLerpAbs));

                if (isAbsTakedA)
                {
                    angleAStartLerpRad = angleAStartLerpOther;
                    angleAEndLerpRad = angleAEndLerpAbs;
                }
                else
                {
                    angleAStartLerpRad = angleAStartLerpAbs;
                    angleAEndLerpRad = angleAEndLerpOther;
                }
            }
            else
            {
                angleAStartLerpRad = angleAStartLerpAbs;
                angleAEndLerpRad = angleAEndLerpAbs;
            }
        }

        float newWindowRangeStart = GeometrySupplier.AngleMod360(rangeAStart + angleAStartLerpRad * t);
        float newWindowRangeEnd = GeometrySupplier.AngleMod360(rangeAEnd + angleAEndLerpRad * t);

        return new Vector2(newWindowRangeStart, newWindowRangeEnd);
    }

    public static Vector2 LerpToFullAngleRange(float rangeStart, float rangeEnd, float t)
    {
        if (rangeStart == rangeEnd)
        {
            // A zero-width range opens 180 each way, so both ends meet opposite the start at t =
            // 1.
            return GeometrySupplier.EulerMod360(new Vector2(rangeStart - t * 180f, rangeStart + t * 180f));
        }

        // Both ends travel to the angle opposite the center: 10..90 has opposite 230, start
        // becomes 370, so t = 0.5 gives 300..160. Results here are not wrapped.
        Vector2 oppositeRange = Vector2.one * ((GetAngleCenter(rangeStart, rangeEnd) + 180) % 360f);

        return ModToNearestEuler(new Vector2(rangeStart, rangeEnd), oppositeRange) * (1 - t) + oppositeRange * t;
    }

    public static Vector3 AngleModMinus180(Vector3 euler)
    {
        return EulerMod360(euler + 180f * Vector3.one) - 180f * Vector3.one;
    }

    #region vectorHelper
    public static Vector2 ChangeX(this Vector2 vector, float newX)
    {
        return new Vector2(newX, vector.y);
    }

    public static Vector2 ChangeY(this Vector2 vector, float newY)
    {
        return new Vector2(vector.x, newY);
    }

    public static Vector3 ChangeX(this Vector3 vector, float newX)
    {
        return new Vector3(newX, vector.y, vector.z);
    }

    public static Vector3 ChangeY(this Vector3 vector, float newY)
    {
        return new Vector3(vector.x, newY, vector.z);
    }

    public static Vector3 ChangeZ(this Vector3 vector, float newZ)
    {
        return new Vector3(vector.x, vector.y, newZ);
    }
    #endregion

    /// <summary>
    /// Degrees from +y toward +x: to (1,1) gives 45, to (0,-1) 180. Adding 180 for negative dy
    /// gives results from -90 up to 270. The ratio's infinity or NaN at dy 0 goes unused.
    /// </summary>
    public static float GetAngleBetweenPoints(Vector2 point1, Vector2 point2)
    {
        float currentAngleToReturn;
        float differenceBetweenX = point2.x - point1.x; // Between the x co-ordinates
        float differenceBetweenY = point2.y - point1.y; // Between the y co-ordinates
        float currentTrianglePart = differenceBetweenX / differenceBetweenY; // Finds out the fraction of the above two

        if (differenceBetweenY == 0)
        {
            currentAngleToReturn = (differenceBetweenX > 0) ? 90 : -90;

        }
        else
        {

            currentAngleToReturn = Mathf.Atan(currentTrianglePart) * Mathf.Rad2Deg + (differenceBetweenY < 0 ? 180 : 0);  //https://en.wikipedia.org/wiki/Inverse_trigonometric_functions

        }

        return (currentAngleToReturn);
    }
    
    public static Vector2 GetWorldSizeToFillScreen(Camera camera, float distance)
    {
        // Vertical field of view 60 at distance 10 gives height ≈ 11.55; 16:9 makes width ≈ 20.53.
        float height = 2.0f * Mathf.Tan (0.5f * camera.fieldOfView * Mathf.Deg2Rad) * distance;
        float width = height * Screen.width / Screen.height;
        return new Vector2 (width, height);
    }
    
    public static Vector2 GetWorldSizeToFillScreen(Vector2 screenSize, Camera camera, float distance)
    {
        float height = 2.0f * Mathf.Tan (0.5f * camera.fieldOfView * Mathf.Deg2Rad) * distance;
        float width = height * screenSize.x / screenSize.y;
        return new Vector2 (width, height);
    }

    // get circle from 3 points (return zero if there is no circle)
    public static Vector3 CircleByPoints(Vector2 p1, Vector2 p2, Vector2 p3)
    {
        float[] x = { p1.x, p2.x, p3.x };
        float[] y = { p1.y, p2.y, p3.y };

        // Row-major 3 by 4 augmented matrix, index row*4 + column.
        float[] m = new float[3 * 4];

        for (int i = 0; i < 3; i++)
            if (float.IsNaN(x[i]) || float.IsNaN(y[i]))
                return Vector3.zero;

        // Make the matrix.
        for (int i = 0; i < 3; i++)
        {
            int index = i * 4;
            m[index] = 1;
            m[index + 1] = -2 * x[i];
            m[index + 2] = -2 * y[i];
            // Each row is k - 2x*cx - 2y*cy = -(x² + y²) with k = cx² + cy² - r². Collinear points
            // make the rows dependent, so in exact arithmetic the diagonal cannot become all 1s.
            m[index + 3] = -x[i] * x[i] - y[i] * y[i];
        }

        // Get the reduced row echelon form.
        GLSL(ref m, 3, 4);

        // Verify that the diagonal contains only 1s.
        for (int i = 0; i < 12; i += 5)
            if (m[i] != 1)
                return Vector3.zero;

        // Assign the center coordinates.
        float cx = m[7];
        // The last column holds k, cx, cy at 3, 7, 11, and r = sqrt(cx² + cy² - k); (1,0), (0,1),
        // (-1,0) give k = -1, center (0,0), radius 1.
        float cy = m[11];

        // Find the radius
        float radius = Mathf.Sqrt(cx * cx + cy * cy - m[3]);

        // Return Vector3(center x, center y, radius)
        return new Vector3(cx, cy, radius);
    }

    public static Vector2[] CirclePlotter(int x0, int y0, int radius)
    {
        // Midpoint circle rasterization from (radius, 0), stepping x down whenever P is not
        // negative, until x < y.
        int x = radius;
        int y = 0;

        List<Vector2> vectors = new List<Vector2>();

        // Initialising the value of P
        int P = 1 - radius;
        // Axis and diagonal points are added twice: radius 1 gives 8 entries, 4 distinct.
        while (x >= y)
        {
            // Corresponding points in First Quadrant
            vectors.Add(new Vector2(x + x0, y + y0));
            vectors.Add(new Vector2(y + x0, x + y0));

            // Corresponding point in Second Quadrant
            vectors.Add(new Vector2(-x + x0, y + y0));

            // Corresponding point in Second Quadrant
            vectors.Add(new Vector2(-y + x0, x + y0));

            // Corresponding point in Third Quadrant
            vectors.Add(new Vector2(-x + x0, -y + y0));

            // Corresponding point in Third Quadrant
            vectors.Add(new Vector2(-y + x0, -x + y0));

            // Corresponding point in Fourth Quadrant
            vectors.Add(new Vector2(x + x0, -y + y0));

            // Corresponding point in Fourth Quadrant
            vectors.Add(new Vector2(y + x0, -x + y0));

            // Increment the y value regardless of what
            // happens
            y += 1;

            // If negative, only update the decision parameter
            if (P < 0)
                P = P + 2*y + 1;

            // Otherwise decrement the x value and
            // update the decision parameter
            else
            {
                x -= 1;
                P = P + 2*y - 2*x  + 1;
            }

        }
        return vectors.ToArray();
    }

    /// <summary>
    /// In-place Gauss–Jordan elimination on nz rows by ns columns, the last being the right-hand
    /// side; column j doubles as row j.
    /// </summary>
    private static void GLSL(ref float[] m, int nz, int ns)
    {
        {
            int i, j, k;
            float d;
            for (j = 0; j < ns - 1; j++)
            {
                // A zero pivot gets the first later row with a non-zero entry added; if none
                // exists it stays 0 and the row is not normalized.
                d = m[j * ns + j];
                if (d == 0) // no coefficient
                {
                    //find non-zero
                    for (k = j + 1; k < nz; k++)
                    {
                        if (m[k * ns + j] != 0)
                        {
                            // add row kth to jth
                            for (i = 0; i < ns; i++)
                            {
                                m[j * ns + i] += m[k * ns + i];
                            }
                            d = m[j * ns + j];  //new diagonal coeff
                            break;  //done
                        }
                    }
                }
                if (d != 0)
                {
                    for (i = 0; i < ns; i++)
                    {
                        m[(j * ns) + i] = (m[(j * ns) + i]) / d;   // normalize by diagonal coeff
                    }
                }
                // Clears column j in every other row, above and below, giving reduced row echelon
                // form.
                for (k = 0; k < nz; k++)
                {
                    if (k != j)
                    {
                        d = m[k * ns + j];
                        for (i = 0; i < ns; i++)
                        {
                            m[k * ns + i] -= d * m[j * ns + i];
                        }
                    }
                }
            }
        }
    }
}
