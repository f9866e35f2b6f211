/*
 * Holds static playback settings. Pause, fast-forward and a base time scale are combined into
 * Unity's Time.timeScale. The mute flag is saved through PlayerPrefsX and read back by Init, which
 * CoreBase calls on enable.
 */
using UnityEngine;

public class CoreBasePrefs{
	
	private static bool _applicationPaused;
	private static float _timeScale = 1;
	
	private static bool _soundMuted;
	private static bool _fastForward;
	
	public static bool applicationPaused{get{return _applicationPaused;}set{
		Debug.Log(value);
		if(_applicationPaused != value){
			_applicationPaused = value;
			UpdateTimeScale();
			}
		}}
	
	public static bool soundMuted{get{return _soundMuted;}set{
		if(_soundMuted != value){
			_soundMuted = value;
			PlayerPrefsX.SetBool("CoreBasePrefs_soundMuted", _soundMuted);
			}
		}}
	
	public static bool fastForward{get{return _fastForward;}set{
		if(_fastForward != value){
			_fastForward = value;
			UpdateTimeScale();
			}
		}}
	
	public static float timeScale{get{return _timeScale;}set{
		if(_timeScale != value){
			_timeScale = value;
			UpdateTimeScale();
			}
		}}
	
	/// <summary>
	/// Pause forces 0. Otherwise fast-forward multiplies by 4, e.g. timeScale 0.5 with fast-forward
	/// gives 2.
	/// </summary>
	private static void UpdateTimeScale(){
		Time.timeScale = (_applicationPaused ? 0f : _timeScale * (_fastForward ? 4f : 1f));
		}
	
	public static void Init(){
		_soundMuted = PlayerPrefsX.GetBool("CoreBasePrefs_soundMuted",false);
		}
	}
