/*
 * Drives mesh deformers, morph channels, material properties and child scales from one progress
 * value every frame, in the editor as well. Update maps progress into three clamped 0–1 factors r,
 * s and c using their inspector min/max ranges. It feeds s to the squeezes, noises, pushes, scales
 * and blend values, r to morph channels and cutoffs, and c to morph, warp and cutoff targets. It
 * also writes ControllAnimation.progress so that Animators follow the same timeline, and it hands
 * c to WarpBubblePreview. Start caches the fibroblast squeezes and sets the noise and squeeze
 * maxima that Update uses.
 */
using UnityEngine;

[ExecuteInEditMode]
public class SqzeezePreview : MonoBehaviour
{

    public float progress;
    public MegaMorph megaMorph;
    public Vector2[] valuesMinMax;
    public MegaMorph megaMorph2;
    public Vector2[] valuesMinMax2;
    public MegaMorph risse;

    public MegaSqueeze[] megaSqueezes;
    public Vector2[] amountMinMax;
    public Vector2[] amountRadialMinMax;
    public WarpBubblePreview warpBubblePreview;
    public MegaNoise glatteMasterzelleRef1;
    public MegaSqueeze glatteMasterzelleRef2;
    public MegaPush glatteMasterzelleRef3;
    public MegaMorph megaMorph3;
    public MegaNoise glatteZelleL, glatteZelleR;
    public GameObject glatteZelleLParent, glatteZelleRParent;
    public GameObject[] endothelFarbe;
    public GameObject kollagen;
    public GameObject verschwinden;
    public GameObject fibroblastHalb;
    private MegaSqueeze[] fibroSqueeze;
    public GameObject endothelTopFarbe;
    public float r;
    public float s;
    public float c;
    public float rMin;
    public float rMax;
    public float sMin;
    public float sMax;
    public float cMin;
    public float cMax;

    private float noiseMax;
    private float squeezeMax;
    private float sliderValue;
    private float tempSliderValue;

    private void Start()
    {
        noiseMax = 0.02f;
        squeezeMax = -0.25f;
        // Update indexes [0] and [1], so fibroblastHalb needs at least two MegaSqueeze components.
        fibroSqueeze = fibroblastHalb.GetComponents<MegaSqueeze>();
    }

    private void Update()
    {
        if (sliderValue != tempSliderValue)
        {
            progress = sliderValue / 100;
        }

        // Example: progress 0.5 with rMin 0.2 and rMax 0.6 gives 0.3/0.4 = 0.75; progress below
        // min gives 0 and above max gives 1.
        r = Mathf.Clamp((progress - rMin) / (rMax - rMin), 0, 1);
        s = Mathf.Clamp((progress - sMin) / (sMax - sMin), 0, 1);
        c = Mathf.Clamp((progress - cMin) / (cMax - cMin), 0, 1);

        // Because c is in 0..1, this stays within 0..0.96 (c=1 gives 0.8*1.2) and is 0 for any c
        // up to 0.2.
        ControllAnimation.progress = Mathf.Clamp((c - 0.2f) * 1.2f, 0.0f, 1.2f);

        // The squeeze and morph block runs only when the three squeeze arrays have equal length;
        // if it is skipped, c is also not reduced below.
        if (megaSqueezes.Length == amountMinMax.Length && megaSqueezes.Length == amountRadialMinMax.Length)
        {
            for (int i = 0; i < megaSqueezes.Length; i++)
            {
                if (megaSqueezes[i] != null)
                {
                    megaSqueezes[i].amount = Mathf.Lerp(amountMinMax[i].x, amountMinMax[i].y, s);
                    megaSqueezes[i].radialamount = Mathf.Lerp(amountRadialMinMax[i].x, amountRadialMinMax[i].y, s);
                }
            }

            // lappen01 stays 0 until c=0.5 and climbs to 0.85 at c=1; lappen02 climbs to 0.85 at
            // c=0.5 and then falls, e.g. c=1 gives (1-0.9)*0.85 = 0.085.
            float lappen01 = Mathf.Clamp((c - 0.5f) * 2, 0, 1) * 0.85f;
            float lappen02 = (Mathf.Clamp(c * 2, 0, 1) - Mathf.Clamp((c - 0.5f) * 1.8f, 0.0f, 1.0f)) * 0.85f;
            megaMorph.SetPercent(0, Mathf.Lerp(valuesMinMax[0].x, valuesMinMax[0].y, lappen01));
            megaMorph.SetPercent(1, Mathf.Lerp(valuesMinMax[1].x, valuesMinMax[1].y, lappen02));
            // From here on c is 0.07 lower, which delays the warp bubbles, megaMorph3 and the
            // kollagen cutoff.
            c = Mathf.Clamp(c - 0.07f, 0, 1);
            // Skips the last two entries; channels 2 and 3 are then set explicitly, so
            // valuesMinMax2 needs at least four entries.
            for (int i = 0; i < valuesMinMax2.Length - 2; i++)
            {
                megaMorph2.SetPercent(i, Mathf.Lerp(valuesMinMax2[i].x, valuesMinMax2[i].y, r));
            }
            megaMorph2.SetPercent(2, Mathf.Lerp(valuesMinMax2[2].x, valuesMinMax2[2].y, c));
            megaMorph2.SetPercent(3, Mathf.Lerp(valuesMinMax2[3].x, valuesMinMax2[3].y, r));
            // sharedMaterial changes the shared material, so every renderer using it is affected;
            // the cutoff spans 0 to 0.7 as r goes from 0 to 1.
            megaMorph2.GetComponent<Renderer>().sharedMaterial.SetFloat("_Cutoff", r * 0.7f);
            verschwinden.GetComponent<Renderer>().sharedMaterial.SetFloat("_Cutoff", r * 0.7f);
        }

        if (warpBubblePreview != null)
        {
            warpBubblePreview.progress = c;
        }

        //glatte Zelle:
        glatteMasterzelleRef1.Strength.x = s * noiseMax;
        glatteMasterzelleRef1.Strength.z = s * noiseMax;
        // At s=1 the squeeze reaches squeezeMax, -0.25, and the push reaches -0.015; the noise x
        // and z strengths reach 0.02.
        glatteMasterzelleRef2.amount = s * squeezeMax;
        glatteMasterzelleRef3.amount = s * -0.015f;
        glatteZelleL.Strength.x = s * noiseMax;
        glatteZelleL.Strength.z = s * noiseMax;
        glatteZelleR.Strength.x = s * noiseMax;
        glatteZelleR.Strength.z = s * noiseMax;
        foreach (Transform child in glatteZelleLParent.transform)
        {
            // Shrinks x and z to 0.7 at s=1 while y stays 1; only direct children are scaled.
            child.localScale = new Vector3(1 - 0.3f * s, 1, 1 - 0.3f * s);
        }
        foreach (Transform child in glatteZelleRParent.transform)
        {
            child.localScale = new Vector3(1 - 0.3f * s, 1, 1 - 0.3f * s);
        }

        // Morph percent runs from 0 to 100 as c goes from 0 to 1.
        megaMorph3.SetPercent(0, c * 100);

        for (int i = 0; i < endothelFarbe.Length; i++)
        {
            GameObject endo = endothelFarbe[i];

            foreach (Transform child in endo.transform)
            {
                GameObject childEndo = child.gameObject;
                foreach (Transform grandchild in childEndo.transform)
                {
                    GameObject grandchildEndo = grandchild.gameObject;
                    // Only grandchildren of each endothelFarbe root receive the blend, and each of
                    // them needs a Renderer.
                    grandchildEndo.GetComponent<Renderer>().sharedMaterial.SetFloat("_Blend", s);
                }
            }
        }
        foreach (Transform child in endothelTopFarbe.transform)
        {
            GameObject childEndo = child.gameObject;
            childEndo.GetComponent<Renderer>().sharedMaterial.SetFloat("_Blend", s);
        }
        // The cutoff runs from 0.25 to 0.39 and reaches the top at c=0.5; for example, c=0.25
        // gives 0.5*0.14+0.25 = 0.32.
        kollagen.GetComponent<Renderer>().sharedMaterial.SetFloat("_Cutoff", Mathf.Clamp(c * 2, 0, 1) * (0.39f - 0.25f) + 0.25f);

        fibroSqueeze[0].amount = -0.5f * s;
        fibroSqueeze[1].amount = -0.5f * s;

        // Stored so the slider branch at the top runs only when sliderValue differs from the
        // previous frame.
        tempSliderValue = sliderValue;
    }
}
