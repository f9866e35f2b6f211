/*
 * Easing curves. Calc clamps t to 0..1 and may fold it for ping-pong playback. Eased sets the
 * direction by combining In, and In holds the curve shapes, each rising from 0 to 1. A Transition
 * instance maps the curve onto startValue + changeValue × curve, with optional elastic and back
 * parameters. The static helpers fix the type and ease.
 */
using System;
using UnityEngine;

[Serializable]
public class Transition
{
    public int type = (int)TransitionType.LINEAR;
    public int ease = (int)TransitionEase.OUT;
    public int multi = (int)TransitionPingPong.NONE;
    public float startValue = 0;
    public float changeValue = 1;
    public bool useElasticParams = false;
    public float elasticAmplitude = 0;
    public float elasticPeriod = 0.3f;
    public bool useBackParams = false;
    public float backOvershoot = 0;

    private const float defaultOvershoot = 1.70158f;

    public float Trans(float percent)
    {
        // Example: startValue 10, changeValue 5 and a linear curve at 0.4 give 12. Without
        // useElasticParams the amplitude is 0, which the ELASTIC curve raises to 1.
        return startValue + changeValue * Calc(type, ease, percent, multi, useElasticParams ? elasticAmplitude : 0, useElasticParams ? elasticPeriod : 0.3f, useBackParams ? backOvershoot : defaultOvershoot);
    }

    public static float Calc(int type, int ease, float t)
    {
        return Calc(type, ease, t, (int)TransitionPingPong.NONE);
    }

    public static float Calc(int type, int ease, float t, int pingPong)
    {
        return Calc(type, ease, t, pingPong, 0, 0.3f, defaultOvershoot);
    }

    private static float Calc(int type, int ease, float t, int pingPong, float amplitude, float period, float overshoot)
    {
        // Because t is clamped, values outside 0..1 give the curve's end values.
        t = Mathf.Clamp01(t);
        switch ((TransitionPingPong)pingPong)
        {
            case TransitionPingPong.MIRROR:
                // MIRROR plays the curve forward and back: t 0.25 and 0.75 both use 0.5, and t 1
                // ends at 0.
                return Eased(type, ease, t < 0.5f ? t * 2 : 2 - t * 2, amplitude, period, overshoot);
            case TransitionPingPong.INVERS:
                // INVERS turns the second half upside down: t 0.75 gives 1 - Eased(0.5), and t 1
                // returns to 0.
                return t < 0.5f ? Eased(type, ease, t * 2, amplitude, period, overshoot) : 1 - Eased(type, ease, t * 2 - 1, amplitude, period, overshoot);
        }
        return Eased(type, ease, t, amplitude, period, overshoot);
    }

    private static float Eased(int type, int ease, float t, float amplitude, float period, float overshoot)
    {
        switch ((TransitionEase)ease)
        {
            case TransitionEase.IN:
                return In(type, t, amplitude, period, overshoot);
            case TransitionEase.IN_OUT:
                // Each half uses In squeezed to half the time and half the height; the second half
                // is turned around, so both halves meet at 0.5.
                return t < 0.5f ? In(type, t * 2, amplitude, period, overshoot) / 2 : 1 - In(type, 2 - t * 2, amplitude, period, overshoot) / 2;
            case TransitionEase.OUT_IN:
                return t < 0.5f ? (1 - In(type, 1 - t * 2, amplitude, period, overshoot)) / 2 : 0.5f + In(type, t * 2 - 1, amplitude, period, overshoot) / 2;
        }
        // OUT, and any ease value without a case, plays In backwards and upside down: QUAD at t
        // 0.5 gives 1 - 0.25 = 0.75.
        return 1 - In(type, 1 - t, amplitude, period, overshoot);
    }

    // The curve played forward from 0 at t=0 to 1 at t=1.
    private static float In(int type, float t, float amplitude, float period, float overshoot)
    {
        switch ((TransitionType)type)
        {
            case TransitionType.NONE:
                return t < 1 ? 0 : 1;
            case TransitionType.QUAD:
                return t * t;
            case TransitionType.CUBIC:
                return t * t * t;
            case TransitionType.QUART:
                return t * t * t * t;
            case TransitionType.QUINT:
                return t * t * t * t * t;
            case TransitionType.SINE:
                return 1 - Mathf.Cos(t * Mathf.PI / 2);
            case TransitionType.EXPO:
                // Without this case t 0 would give 2^-10 ≈ 0.001, so the curve would not start
                // exactly at 0.
                return t <= 0 ? 0 : Mathf.Pow(2, 10 * (t - 1));
            case TransitionType.CIRC:
                return 1 - Mathf.Sqrt(1 - t * t);
            case TransitionType.ELASTIC:
                // The ends return exactly 0 and 1. Raising the amplitude to at least 1 keeps 1/a
                // in the range that Asin accepts.
                if (t <= 0 || t >= 1)
                    return t;
                float a = Mathf.Max(1, amplitude);
                float s = period / (2 * Mathf.PI) * Mathf.Asin(1 / a);
                return -(a * Mathf.Pow(2, 10 * (t - 1)) * Mathf.Sin(((t - 1) - s) * (2 * Mathf.PI) / period));
            case TransitionType.BACK:
                // BACK first dips below 0: with overshoot 1.70158 at t 0.5, 0.25 × (1.35079 -
                // 1.70158) ≈ -0.088.
                return t * t * ((overshoot + 1) * t - overshoot);
            case TransitionType.BOUNCE:
                return 1 - Bounce(1 - t);
        }
        // Types without a case here, LINEAR among them, use t unchanged.
        return t;
    }

    private static float Bounce(float t)
    {
        // Four parabola arcs, each landing higher than the last; at t 1 the last arc gives
        // 0.015625 + 0.984375 = 1.
        if (t < 1 / 2.75f)
            return 7.5625f * t * t;
        if (t < 2 / 2.75f)
            return 7.5625f * (t -= 1.5f / 2.75f) * t + 0.75f;
        if (t < 2.5f / 2.75f)
            return 7.5625f * (t -= 2.25f / 2.75f) * t + 0.9375f;
        return 7.5625f * (t -= 2.625f / 2.75f) * t + 0.984375f;
    }

    /// <summary>
    /// These helpers use no ping-pong and the default parameters.
    /// </summary>
    public static float EaseOutCubic(float t)
    {
        return Calc((int)TransitionType.CUBIC, (int)TransitionEase.OUT, t);
    }

    public static float EaseInCubic(float t)
    {
        return Calc((int)TransitionType.CUBIC, (int)TransitionEase.IN, t);
    }

    public static float EaseInOutQuart(float t)
    {
        return Calc((int)TransitionType.QUART, (int)TransitionEase.IN_OUT, t);
    }

    public static float EaseOutQuad(float t)
    {
        return Calc((int)TransitionType.QUAD, (int)TransitionEase.OUT, t);
    }
}
