/*
 * Static front end for an AntialiasedLines component found on the same object in Awake. It turns a
 * point list into connected antialiased segments that share one size, colour and hardness. The
 * drawing methods need Awake to have run first.
 */
using UnityEngine;
using System.Collections.Generic;

public class Diagram : MonoBehaviour  {
	
	private static AntialiasedLines AALine;
	
	
	private static List<Vector2> points;
	private static Color color; // only constant color supported
	
	public static float thickness = 2f;
	public static int edgePixels = 7;
	
	void Awake() {
		AALine = this.gameObject.GetComponent<AntialiasedLines>();
	}
	
	public static void BeginDrawLine() {
		AALine.BeginDrawLine();
	}

	public static void EndDrawLine() {
		AALine.EndDrawLine();
	}
	
	public static void DrawLine(Vector2 p1, Vector2 p2, float _size, Color _color, float _hardness) {
		DrawLineList(new List<Vector2>() { p1, p2 }, _size, _color, _hardness);
	}
	
	public static void DrawLineList(List<Vector2> plist, float _size, Color _color, float _hardness) {
		thickness = _size;
		// Hardness is rounded to a whole number of edge pixels, so 2.6 becomes 3.
		edgePixels = Mathf.RoundToInt(_hardness);
		color = _color;
		
		AALine.SetDrawlineProperties(thickness, edgePixels);
		
		List<Vector2> tmp = new List<Vector2>();
		for (int i = 0; i < plist.Count; i++) {
			Vector2 tmpVector2;
			tmpVector2 = new Vector2();
			
			tmpVector2.x = plist[i].x;
			
						tmpVector2.y = plist[i].y;
						tmp.Add(tmpVector2);
					}
		
		points = tmp;
	
		if(points != null && points.Count > 0) {
			
			 int pmax = points.Count;
			
			 // Consecutive points form segments, so n points give n-1 segments. An empty list
			 // draws nothing.
			 if(pmax > 1) {
				
				 AALine.BeginDrawLine();
				
				 for (int i=0; i<pmax-1; i++) {
					
					 AALine.DrawLine(points[i].x, points[i].y, points[i+1].x, points[i+1].y, color, color);
				 }
				
				 AALine.EndDrawLine();
			 }
			 else {
				
				 // single-point
				
				 AALine.BeginDrawLine();
				 
				 // A single point becomes a 0.01-long segment so that it still renders as a dot.
				 AALine.DrawLine(points[0].x, points[0].y, points[0].x+0.01f, points[0].y, color, color);

				 AALine.EndDrawLine();
			 }
		}
	}

	public static void DrawPoint(Vector2 point, float size, Color _color, float hardness) {
		DrawLineList (new List<Vector2>() {point}, size, _color, hardness);

	}

	private static float GetPercentCoords(float pixelCoords) {
		// Maps a pixel coordinate to a percentage from the texture centre. With a size of 512, 0
		// gives -100, 256 gives 0 and 512 gives 100.
		return ((pixelCoords - RenderTextureHandler.diagramTextureSize / 2) / (RenderTextureHandler.diagramTextureSize / 2)) * 100;
	}

}
