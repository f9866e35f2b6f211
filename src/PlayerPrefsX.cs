/*
 * Stores bools in PlayerPrefs as the ints 1 and 0; any other stored int reads back as false.
 */
using UnityEngine;

public class PlayerPrefsX{
	
	public static void SetBool(string key, bool value){
		PlayerPrefs.SetInt(key, value ? 1 : 0);
		}
	
	public static bool GetBool(string key, bool defaultValue){
		return PlayerPrefs.GetInt(key, defaultValue ? 1 : 0) == 1;
		}
	}
