/*
 * Advances a shared 0–1 heartbeat phase at heartRate beats per minute using unscaled time, and
 * hands it to every HeartAnimatorBase through a static field.
 */
using UnityEngine;

public class OscilloControl : MonoBehaviour {
	
	public static float heartRate;
	public static float animPercent;
	public HeartAnimatorBase[] animators;
	public float hR;
	
	public void Update () {
		hR = heartRate;
		// At 90 bpm and 0.02 s per frame, the phase grows by 1.5 × 0.02 = 0.03 and wraps back to 0
		// past 1. soundSpeed is clamped, so every rate above 60 gives 1.
		animPercent = (animPercent + ((heartRate / 60f) * Time.unscaledDeltaTime)) % 1f;
		HeartAnimatorBase.globalAnimPercent = animPercent;
		for(int i =0;i<animators.Length;i++){
			animators[i].soundSpeed = Mathf.Clamp01(heartRate / 60f);
			}
		}
	
	public static void SetHeartRate(float _heartRate){
		heartRate = _heartRate;
		}
	}
