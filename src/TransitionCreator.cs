/*
 * Stores serialized transition settings edited in the Unity inspector: integer type, ease and
 * multi selectors, a start value, a change value, a duration, and optional elastic and back
 * parameters.
 */
using UnityEngine;

public class TransitionCreator : MonoBehaviour
{

    [SerializeField]
    private int type = 0;

    [SerializeField]
    private int ease = 0;

    [SerializeField]
    private int multi = 0;

    [SerializeField]
    private float startValue = 0;

    [SerializeField]
    private float changeValue = 1;

    [SerializeField]
    private float duration = 1;

    /// <summary>
    /// The elastic amplitude and period, and the back overshoot below, each sit behind their own
    /// flag.
    /// </summary>
    [SerializeField]
    private bool useElasticParams = false;

    [SerializeField]
    private float elasticAmplitude = 0;

    [SerializeField]
    private float elasticPeriod = 0.3f;

    [SerializeField]
    private bool useBackParams = false;

    [SerializeField]
    private float backOvershoot = 0;

    [SerializeField]
    private bool simple = true;
}
