/*
 * Each frame, and also in the editor, sets the radius of seven bubble warp deformers between their
 * own min and max values by one shared progress. SqzeezePreview writes that progress from its
 * reduced c factor, so the bubbles follow the same timeline. Every bubble reference must be
 * assigned, because Update dereferences all seven without checks. Most max defaults are 0.27;
 * bubble01 uses 0.4 and bubble02 uses -0.13, so bubble02 shrinks below zero as progress rises.
 */
using UnityEngine;

[ExecuteInEditMode]
public class WarpBubblePreview : MonoBehaviour
{

    public float progress;

    public MegaBubbleWarp bubble01;
    public float bubble01_min;
    public float bubble01_max = 0.4f;

    public MegaBubbleWarp bubble02;
    public float bubble02_min;
    public float bubble02_max = -0.13f;

    public MegaBubbleWarp bubble03;
    public float bubble03_min;
    public float bubble03_max = 0.27f;

    public MegaBubbleWarp bubble04;
    public float bubble04_min;
    public float bubble04_max = 0.27f;

    public MegaBubbleWarp bubble05;
    public float bubble05_min;
    public float bubble05_max = 0.27f;

    public MegaBubbleWarp bubble06;
    public float bubble06_min;
    public float bubble06_max = 0.27f;

    public MegaBubbleWarp bubble07;
    public float bubble07_min;
    public float bubble07_max = 0.27f;

    private void Start()
    {

    }

    private void Update()
    {
        // Mathf.Lerp clamps progress to 0..1; for bubble02 with min 0 and max -0.13, progress 0.5
        // gives -0.065.
        bubble01.radius = Mathf.Lerp(bubble01_min, bubble01_max, progress);
        bubble02.radius = Mathf.Lerp(bubble02_min, bubble02_max, progress);
        bubble03.radius = Mathf.Lerp(bubble03_min, bubble03_max, progress);
        bubble04.radius = Mathf.Lerp(bubble04_min, bubble04_max, progress);
        bubble05.radius = Mathf.Lerp(bubble05_min, bubble05_max, progress);
        bubble06.radius = Mathf.Lerp(bubble06_min, bubble06_max, progress);
        bubble07.radius = Mathf.Lerp(bubble07_min, bubble07_max, progress);
    }
}
