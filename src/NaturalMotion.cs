/*
 * Moves and tilts a transform around the local pose captured in Start with smooth random drift.
 * Each axis separately picks a random goal in the range -1 to 1 and a duration between the min and
 * max, then eases toward it with quad in-out; the position offset is scaled by radius. Tilts come
 * from the same eased progress, sized by the distance of the current segment.
 */
using UnityEngine;

public class NaturalMotion : MonoBehaviour 
{
	public Transform targetTransform;
	public bool useTimeScale = false;
	Vector3 naturalMotionPosition = Vector3.zero;
	Vector3 naturalMotionRotation = Vector3.zero;
	public Vector3 basePosition;
	public Vector3 baseEulerAngles;
	
	Vector3 goal = Vector3.zero;
	Vector3 start = Vector3.zero;
	Vector3 duration = Vector3.zero;
	/// <summary>
	/// Times and durations start at zero, so the first Update picks new goals on all three axes at
	/// once.
	/// </summary>
	Vector3 actualTime = Vector3.zero;

	public bool applyToSelf = true;
	public float minChangeDuration = 2;
	public float maxChangeDuration = 3;
	public Vector3 radius = Vector3.one;
	public Vector3 rotationStrength = Vector3.one * 10;
	public void Start ()
	{
		basePosition = transform.localPosition;
		baseEulerAngles = transform.localEulerAngles;
	}
	
	public void Update ()
	{
		// Unscaled time keeps the motion going while Time.timeScale is zero.
		actualTime += (useTimeScale ? Time.deltaTime : Time.unscaledDeltaTime) * Vector3.one;

		if (actualTime.x >= duration.x) 
		{
			actualTime.x = 0;
			duration.x = Random.Range (minChangeDuration, maxChangeDuration);
			// Each segment starts from the current value, so a new goal never causes a jump.
			start.x = naturalMotionPosition.x;
			goal.x = Random.Range (-1f, 1f);
		}
		
		if (actualTime.y >= duration.y) 
		{
			actualTime.y = 0;
			duration.y = Random.Range (minChangeDuration, maxChangeDuration);
			start.y = naturalMotionPosition.y;
			goal.y = Random.Range (-1f, 1f);
		}
		
		if (actualTime.z >= duration.z) 
		{
			actualTime.z = 0;
			duration.z = Random.Range (minChangeDuration, maxChangeDuration);
			start.z = naturalMotionPosition.z;
			goal.z = Random.Range (-1f, 1f);
		}

		naturalMotionPosition.x = Mathf.Lerp (start.x, goal.x, Transition.Calc ((int)TransitionType.QUAD, (int)TransitionEase.IN_OUT, actualTime.x / duration.x));
		naturalMotionPosition.y = Mathf.Lerp (start.y, goal.y, Transition.Calc ((int)TransitionType.QUAD, (int)TransitionEase.IN_OUT, actualTime.y / duration.y));
		naturalMotionPosition.z = Mathf.Lerp (start.z, goal.z, Transition.Calc ((int)TransitionType.QUAD, (int)TransitionEase.IN_OUT, actualTime.z / duration.z));

		// The x tilt follows z motion and the z tilt follows x motion. For example x moving from
		// 0.2 to -0.4 with rotationStrength.x 10 gives a factor of 1 * 0.6 * 10 = 6 on the
		// mirrored eased value for z rotation.
		naturalMotionRotation = new Vector3 (
			Transition.Calc ((int)TransitionType.QUAD, (int)TransitionEase.IN_OUT, actualTime.z / duration.z, (int)TransitionPingPong.MIRROR) * (start.z < goal.z ? -1 : 1) * Mathf.Abs (start.z - goal.z) * - rotationStrength.z,
			Transition.Calc ((int)TransitionType.QUAD, (int)TransitionEase.IN_OUT, actualTime.y / duration.y, (int)TransitionPingPong.MIRROR) * (start.y < goal.y ? -1 : 1) * Mathf.Abs (start.y - goal.y) * - rotationStrength.y,
			Transition.Calc ((int)TransitionType.QUAD, (int)TransitionEase.IN_OUT, actualTime.x / duration.x, (int)TransitionPingPong.MIRROR) * (start.x < goal.x ? -1 : 1) * Mathf.Abs (start.x - goal.x) *  	rotationStrength.x);

		// applyToSelf takes precedence over targetTransform, and the base pose is always the one
		// captured from this object in Start, even when driving the target.
		if(applyToSelf)
		{
			transform.localPosition = 	 basePosition + new Vector3 (naturalMotionPosition.x * radius.x, naturalMotionPosition.y * radius.y, naturalMotionPosition.z * radius.z);
			transform.localEulerAngles = baseEulerAngles + naturalMotionRotation;
		}
		else if(targetTransform != null)
		{
			targetTransform.localPosition = basePosition + new Vector3 (naturalMotionPosition.x * radius.x, naturalMotionPosition.y * radius.y, naturalMotionPosition.z * radius.z);
			targetTransform.localEulerAngles = baseEulerAngles + naturalMotionRotation;
		}
	}
}
