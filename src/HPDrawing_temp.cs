/*
 * Draws strokes the same way as the other static drawer, but in Awake it takes an AntialiasedLines
 * component that must already be on its object, and it keeps the last size and hardness in public
 * statics. Coordinates are centred on RenderTextureHandler's diagram texture size, and each
 * converted point is printed to the log.
 */
using UnityEngine;
using System.Collections.Generic;


public class HPDrawing_temp : MonoBehaviour {

	private static AntialiasedLines AALine;

	private static List<Vector2> points;
	private static Color color;

	public static float thickness = 2;
	public static int edgePixels = 7;
	
	void Awake () {
		AALine = gameObject.GetComponent<AntialiasedLines> ();
	}

	

	/// <summary>
	/// Lets callers bracket drawing themselves; DrawLineList already brackets its own strokes.
	/// </summary>
	public static void BeginDrawLine()
	{
		AALine.BeginDrawLine ();
	}

	public static void EndDrawLine()
	{	
		AALine.EndDrawLine ();
	}

	public static void DrawLine(Vector2 p1, Vector2 p2, float _size, Color _color, float _hardness)
	{
		DrawLineList (new List<Vector2>() {p1, p2},_size,_color, _hardness);

	}

	public static void DrawLineList(List<Vector2> plist, float _size, Color _color, float _hardness)
	{
		thickness = _size;
		edgePixels = Mathf.RoundToInt (_hardness);
		color = _color;
		AALine.SetDrawlineProperties (thickness, edgePixels);

		List<Vector2> convertedPoints = new List<Vector2> ();
		//Convert from pixel to percent
		for (int i = 0; i<plist.Count; i++) {
			Vector2 p = new Vector2();
			p.x = GetPercentCoords(plist[i].x);
			p.y = GetPercentCoords(plist[i].y);
			convertedPoints.Add(p);
		

		print("X: " +p.x  + "y: " + p.y);
		}

		points = convertedPoints;
		//drawing
		if (points != null && points.Count > 0) {
			int n = points.Count;
			if(n>1)
			{
				AALine.BeginDrawLine ();
				for (int i = 0; i<n-1; i++) {
					AALine.DrawLine (points [i].x, points [i].y, points [i + 1].x, points [i + 1].y, color, color);
				}
				AALine.EndDrawLine();
			}
			else //point
			{
				AALine.BeginDrawLine ();
				// A single point is drawn as a segment 0.01 percent long to the right instead of a
				// zero-length one.
				AALine.DrawLine (points [0].x, points [0].y, points [0].x+0.01f, points [0].y, color, color);
				AALine.EndDrawLine();
			}
		}
	}

	public static void DrawPoint(Vector2 point, Color _color)
	{
		// Points always use size 10 and hardness 7, whatever the statics currently hold.
		DrawLineList (new List<Vector2>() {point}, 10,_color,7);
	}

	//Functions copied from RenderTextureHandler

	private static float GetPercentCoords (float pixelCoords)
	{
		return (pixelCoords -RenderTextureHandler.diagramTextureSize/2) / (RenderTextureHandler.diagramTextureSize/2) * 100;
	}
}
