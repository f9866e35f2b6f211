using UnityEngine;

/// <summary>
/// Base of the heart animations: OscilloControl sets the beat's progress for all of them and the
/// sound speed of each, the settings switch the sounds on and off.
/// </summary>
public class HeartAnimatorBase : MonoBehaviour
{
	public static bool globalPlaySounds;			//Herztöne an/aus
	public static float globalAnimPercent;			//Fortschritt des Herzschlags 0..1
	public float soundSpeed;						//Herzfrequenz / 60, 0..1
}
