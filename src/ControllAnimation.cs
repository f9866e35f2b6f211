/*
 * Each frame, forces every assigned Animator to the normalized time in the static progress field,
 * clamped to 0–0.999.
 */
using UnityEngine;

public class ControllAnimation : MonoBehaviour
{

    public Animator[] animators;
    public static float progress = 0;
    void Start()
    {

    }

    void Update()
    {
        foreach (Animator animator in animators)
        {
            animator.ForceStateNormalizedTime(Mathf.Clamp(progress, 0.0f, 0.999f));
        }
    }
}
