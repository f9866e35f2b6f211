/*
 * Draws antialiased strokes onto the drawing surface through static methods, so callers need no
 * reference to the object. Start adds an AntialiasedLines component and stores it, the renderer
 * and both materials in statics, so every draw call needs Start to have run first. Pixel points
 * are turned into percentages around the texture centre and drawn as connected segments. setRubber
 * switches the renderer between the normal and the eraser material.
 */
using UnityEngine;
using System.Collections.Generic;

public class HPDrawing : MonoBehaviour
{

	static List<Vector2> points;
	static Renderer rend;
	public Material normalMaterial;
	public Material rubberMaterial;
	static Material SnormalMaterial;
	static Material SrubberMaterial;

	static Color color;
	static bool rubber=false;

	static AntialiasedLines AALine=null;

	// Use this for initialization
	void Start ()
	{
		AALine=gameObject.AddComponent<AntialiasedLines>();
		rend = GetComponent<Renderer>();
		SnormalMaterial = normalMaterial;
		SrubberMaterial = rubberMaterial;

	}

	public static void DrawLine (Vector2 p1, Vector2 p2, float _size, Color _color, float _hardness)
	{
		DrawLineList (new List<Vector2> (){ p1, p2 }, _size, _color, _hardness);

	}

	public static  void DrawLineList (List<Vector2> plist, float _size, Color _color, float _hardness)
	{
		color = _color;
		AALine.SetDrawlineProperties (_size, Mathf.RoundToInt (_hardness));

		List<Vector2> convertedPoints = new List<Vector2> ();
		//Convert from pixel to percent
		for (int i = 0; i < plist.Count; i++) {
			Vector2 p = new Vector2 ();
			p.x = GetPercentCoords (plist [i].x);
			p.y = GetPercentCoords (plist [i].y);
			convertedPoints.Add (p);
		}

		points = convertedPoints;
		//drawing
		if (points != null && points.Count > 0) {
			int n = points.Count;
			// An empty list draws nothing, a single point goes to the else branch, and n points
			// give n - 1 joined segments.
			if (n > 1) {
				AALine.BeginDrawLine ();
				for (int i = 0; i < n - 1; i++) {
					AALine.DrawLine (points [i].x, points [i].y, points [i + 1].x, points [i + 1].y, color, color);
				}
				AALine.EndDrawLine ();
			} else { //point
				AALine.BeginDrawLine ();
				// A single point is drawn as a zero-length segment from the point to itself.
				AALine.DrawLine (points [0].x, points [0].y, points [0].x, points [0].y, color, color);
				AALine.EndDrawLine ();
			}
		}
	}

	public static void DrawPoint (Vector2 point, Color _color)
	{
		DrawLineList (new List<Vector2> (){ point }, 1, _color, 1);
	}

	//Functions copied from RenderTextureHandler

	private static float GetPercentCoords (float pixelCoords)
	{
		// Maps a pixel to the range -100..100 around the centre; with a texture size of 512, pixel
		// 384 gives (384 - 256) / 256 * 100 = 50 and pixel 0 gives -100.
		return (pixelCoords - CamScript.drawingTextureSize / 2) / (CamScript.drawingTextureSize / 2) * 100;
	}

	public static void setRubber (bool isRubber)
	{
		// Returns early when the mode is unchanged, so the material is reassigned only on a real
		// switch.
		if (rubber == isRubber)
			return;
		if (isRubber)
			rend.material = SrubberMaterial;
		else
			rend.material = SnormalMaterial;
		
		rubber = isRubber;
	}
}
