using UnityEngine;

public class TimeSupplier {
	
	private float _time;
	
	// unity doesn't update time.realtimeSinceStartup automatically, only when you tell it to
	// so we save the latest known time.realtimeSinceStartup and do it itself
	private float systemTime;
	
	private bool _isRunning;

	// by default TimeSupplier uses the system time (to be used when animations are running
	// during a timeScale of 0 - ie during pausing
	// setting reactToTimeScale to true will make TimeSupplier react to timeScale by multiplying
	// the elapsed time with it
	public bool reactToTimeScale;

	public float duration;

	// a workaround to check for deltaTime errors (see Count)
	private bool gotFirstSystemTime;

	public TimeSupplier(float duration, bool reactToTimeScale = false, float time = 0f) {
		this.duration = duration;
		this.reactToTimeScale = reactToTimeScale;
		_time = time;
		_isRunning = _time != duration;
	}
	
	public float time {
		get {
			Count();
			return _time;
		}
		set {
			_time = value;
			_isRunning = true;
			systemTime = Time.realtimeSinceStartup; // update system time
		}
	}
	
	public float percent {
		get {
			Count();
			return duration == 0f ? 1f : _time / duration;
		}
		set {
			_time = value * duration;
			_isRunning = _time != duration;
			systemTime = Time.realtimeSinceStartup; // update system time
		}
	}
	
	public bool isRunning {
		get {
			return _isRunning;
		}
	}
	
	public void Reset() {
		time = 0f;
		gotFirstSystemTime = false;
	}
	
	// account for potential deltaTime errors
	// if the point of getting realtimeSinceStartup is before the point of getting time.deltaTime
	// in Unity's frame loop (within the same frame), the delta time will be negative (so it will count down for one frame)
	// therefore i decided to initialize systemTime with a formula so it's already higher than the next given realtimeSinceStartup
	private void Count() {
		if (!gotFirstSystemTime) {
			systemTime = Time.realtimeSinceStartup - Time.deltaTime;
			gotFirstSystemTime = true;
		}
		if (systemTime != Time.realtimeSinceStartup) {
			float countDelta = Time.realtimeSinceStartup - systemTime;
			if (reactToTimeScale) {
				countDelta *= Time.timeScale;
			}
			systemTime = Time.realtimeSinceStartup;
			_time = Mathf.Min(duration, _time + countDelta);
			if (_time == duration) {
				_isRunning = false;
			}
		}
	}
}
