/*
 * Static brush size, hardness and tool flags shared by the drawing scripts.
 */
using UnityEngine;

public class DrawingOptions : MonoBehaviour {
	
	public static float size = 3;
	public static float hardness = 1;
	public static bool isBrush = true;
	public static bool isFloodFill;

}
