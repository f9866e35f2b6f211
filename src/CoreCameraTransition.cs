/*
 * Describes one camera move with goal values, a duration, an easing in Transition, rules for Lerp
 * and AdoptValues, and color blends keyed to raw progress. CoreCamera.LateUpdate calls Evaluate,
 * which advances time at most once per unscaled-time value while playing. Reaching the end in play
 * mode either loops or calls Finish. Finish writes the goal into the camera, starts
 * playWhenFinished and invokes the callback. Setting time, duration or percent refreshes the
 * camera at once, which needs CoreCamera.instance.
 */
using System;
using UnityEngine;

[Serializable]
public class CoreCameraTransition
{
	public CoreCameraValues			goalValues;

	public	bool						finishWhenDone					=	true;
	public	CoreCameraTransitionColorBlend[]		colorBlends		=	new CoreCameraTransitionColorBlend[]{};
	public	CoreCameraTransitionRules	rules								=	new CoreCameraTransitionRules();
	public	bool						useTimeScale;
	public	bool						loop;
	public CoreCameraTransition	playWhenFinished;
	public	Action						callBackActionWhenFinished;

	[SerializeField]
	Transition						_transition						=	new Transition();
	[SerializeField]
	float							_time;
	[SerializeField]
	float							_duration							=	1.0f;
	[SerializeField]
	bool							_isPlaying;

	float							lastTime;

	public Transition transition
	{
		get
		{
			return _transition;
		}
	}

	public float time
	{
		get
		{
			return _time;
		}
		set
		{
			_time = value;
			CoreCamera.instance.UpdateCamera();
		}
	}

	public float duration
	{
		get
		{
			return _duration;
		}
		set
		{
			_duration = value;
			CoreCamera.instance.UpdateCamera();
		}
	}

	public float percent
	{
		get
		{
			// Raw progress, e.g. time 0.25 of duration 1.0 gives 0.25; transitionPercent passes
			// this through the easing.
			return _time / _duration;
		}
		set
		{
			// Clamped, so 1.5 sets time to exactly duration.
			value = Mathf.Clamp01(value);
			_time = _duration * value;
			CoreCamera.instance.UpdateCamera();
		}
	}
	public float transitionPercent
	{
		get
		{
			return transition.Trans(percent);
		}
	}
	
	public bool isPlaying
	{
		get
		{
			return _isPlaying;
		}
	}


	public void Play()
	{
		_isPlaying = true;
		// Becoming current resets any transition that was current before.
		CoreCamera.instance.currentTransition = this;
	}

	public void Pause()
	{
		_isPlaying = false;
	}

	public void Remove()
	{
		if(CoreCamera.instance != null && CoreCamera.instance.currentTransition == this)
		{
			CoreCamera.instance.currentTransition = null;
		}
	}
	
	public void Reset()
	{
	    _isPlaying = false;
		_time = 0.0f;

		Remove();
	}

	public void Evaluate()
	{
		// A second call with the same unscaled time, such as twice in one frame, does not advance
		// time again.
		if(Time.unscaledTime == lastTime)
		{
			return;
		}

		lastTime = Time.unscaledTime;

		if(_isPlaying)
		{
			_time += (useTimeScale) ? Time.deltaTime : Time.unscaledDeltaTime;
		}

		// Overshoot, e.g. 1.03 of 1.0, becomes exactly 1.0 so the end test below matches.
		_time = Mathf.Clamp(_time, 0.0f, _duration);

		// The end is acted on only while the application plays; looping does not need _isPlaying,
		// finishing does.
		if(Application.isPlaying && _time == _duration)
		{
			if(loop)
			{
	  			_time = 0.0f;
			}
			else if(finishWhenDone && _isPlaying)
			{
				Finish();
			}
		}

	}

	/// <summary>
	/// Reset first restores the camera to the snapshot taken when this transition started. The goal
	/// values are then adopted onto that snapshot according to rules and installed with SetValues.
	/// </summary>
	public void Apply()
	{
		Reset();
		CoreCameraValues newValues = CoreCamera.instance.GetValues();
		newValues.AdoptValues(goalValues, rules);
		CoreCamera.instance.SetValues(newValues);

	}

	public void Finish()
	{
		Apply();

	    if(playWhenFinished != null)
	    {
	        playWhenFinished.Play();
	    }

		if(callBackActionWhenFinished != null)
		{
			callBackActionWhenFinished();
		}
	}

	public void ApplyColorBlend(ref Color currentColor, float position)
	{
		// Blends run in array order and each active one overwrites currentColor, so the last
		// active blend wins.
		for(int i = 0; i < colorBlends.Length; i++)
		{
			colorBlends[i].Apply(ref currentColor, position);
		}
	}
}

[Serializable]
public class CoreCameraTransitionColorBlend
{
	public float	position;
	public bool		blendIn;
	public Color	color						=	Color.white;
	public  float	duration					=	0.25f;


	/// <summary>
	/// With blendIn, alpha rises from 0 to 1 over position-duration..position; without it, alpha
	/// falls from 1 to 0 over position..position+duration. E.g. position 0.5, duration 0.25 with
	/// blendIn gives alpha 0.5 at 0.375 and leaves the color untouched below 0.25.
	/// </summary>
	public void Apply(ref Color currentColor, float currentPosition)
	{
		if(blendIn)
		{
			if(currentPosition >= position - duration)
			{
				currentColor.r = color.r;
				currentColor.g = color.g;
				currentColor.b = color.b;
				currentColor.a = Mathf.Clamp01((currentPosition - (position -  duration)) / duration);
			}	
		}
		else
		{
			if(currentPosition >= position)
			{
				currentColor.r = color.r;
				currentColor.g = color.g;
				currentColor.b = color.b;
				currentColor.a = 1.0f - Mathf.Clamp01((currentPosition - position) / duration);
			}	
		}
	}

	
}
[Serializable]
public class CoreCameraTransitionRules
{
	public	bool	applyRotation						=	true;
	public	bool	applyTilt							=	true;
	public	bool	applyDrag							=	true;
	public	bool	applyZoom							=	true;
	public	bool	applyCenter							=	true;
	public	bool	applyPosition						=	true;
	public	bool	applyRotationLimitX					=	true;
	public	bool	applyRotationLimitY					=	true;
	public	bool	applyTiltLimit						=	true;
	public	bool	applyDragLimitX						=	true;
	public	bool	applyDragLimitY						=	true;
	public	bool	applyZoomLimit						=	true;
	public	bool	applyPositionLimit					=	true;
	public	bool	applyScale							=	true;
	public	bool	applyExtras							=	true;
}
