/*
 * Holds global simulation state in static fields. Heart-attack changes are forwarded to a
 * BloodController component, found by name on _BloodFlowController, through
 * SendMessage("EnableStau").
 */
using UnityEngine;

public class Provider : MonoBehaviour {
	
	public static bool isKammerBlitz = true;
	
	public static float ejection,verkrampfung,wasserschaden,cholesterin,micronutrients;
	public static bool isHeartAttack, isFlattern, isExitus;
	public static float pulse;
	public static bool isTraditional;
	private static GameObject go;
	private static Component bloodController;
	public static bool exit;
	
	/// <summary>
	/// Awake must run before the static setters for them to reach the blood controller; otherwise
	/// they only change the flags.
	/// </summary>
	public void Awake(){
		go = GameObject.Find("_BloodFlowController");
		if(go != null){
			bloodController = go.GetComponent("BloodController");
			}
		}
	
	public void Start(){
		}
	
	public static void setEjection(float _val){
		ejection = _val;
		}
	
	/// <summary>
	/// Repeated calls during an active heart attack do nothing, so EnableStau(true) is sent once
	/// per attack.
	/// </summary>
	public static void setHeartAttack(){
		if(isHeartAttack){
			return;
			}
		if(bloodController != null){
			bloodController.SendMessage("EnableStau",true);
			}
		isHeartAttack = true;		
		}
	
	public static void stopHeartAttack(){
		if(bloodController != null){
			bloodController.SendMessage("EnableStau",false);
			}
		isHeartAttack = false;	
		}
	
	public static void setFlattern(bool boolean){
		isFlattern = boolean;
		}
	
	/// <summary>
	/// Unlike reset, this sends no EnableStau(false), and exit stays true even after reset.
	/// </summary>
	public static void setExitus(){
		isHeartAttack = false;
		isFlattern = false;
		isExitus = true;
		exit = true;
		}
	
	/// <summary>
	/// Only these flags and three values are cleared; ejection, micronutrients, pulse,
	/// isTraditional and exit keep their values.
	/// </summary>
	public static void reset(){
		stopHeartAttack();
		isExitus = false;
		isFlattern = false;
		verkrampfung = 0;
		wasserschaden = 0;
		cholesterin = 0;
		}
	}
