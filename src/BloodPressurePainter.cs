/*
 * Draws a blood pressure chart for a window of days into a shared render texture through Diagram
 * calls, then copies the result into a sprite shown by a UI Image. Awake sizes the texture from
 * the screen, and Start creates it and fills the statics that the static paint methods read.
 * PaintBloodPressure fixes the time window, draws the grid, filters measurements by time of day
 * and draws points and lines. It then sets count to 0, and the next Update copies the render
 * texture into diagramTexture.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class BloodPressurePainter : MonoBehaviour {

	public static float pos50;
	public static float pos80;
	public static float pos100;
	public static float pos120;
	public static float pos150;

	/// <summary>
	/// Slot 0 position and slot spacing for GetXValueOld; the seven slots run from -85.7 to 85.7,
	/// each centered in one seventh of the -100 to 100 width.
	/// </summary>
	public static float xPos;
	public static float xGap;

	public Texture2D background;
	public Color matrixColor;
	public Color matrixColorBold;
	public Color matrixColorGreen;

	public Color systolicColor;
	public Color diastolicColor;
	public Color pulseRateColor;

	private static Color matrixColorStatic;
	private static Color matrixColorBoldStatic;
	private static Color matrixColorGreenStatic;
	private static Color systolicColorStatic;
	private static Color diastolicColorStatic;
	private static Color pulseRateColorStatic;

	public static Texture2D diagramTexture;
	private Rect diagramRect;
	public UnityEngine.UI.Image diagramImage;
	public UnityEngine.UI.Image parentPanel;

	/// <summary>
	/// Seven label slots, filled only by PaintBloodPressureOld and emptied by ClearLabels before
	/// each paint.
	/// </summary>
	public static string[] dateLabels = {"","","","","","",""};
	public static string[] timeLabels = {"","","","","","",""};

	private static int lowestValue = 25;
	private static int highestValue = 175;

	private static float matrixThickness = 0.6f;
	private static float matrixThicknessHorizontal = 1.2f;
	private static float lineThickness = 1f;
	private static float lineThicknessPulse = 1.5f;
	private static float pointThickness = 3f;

	private static float aspectRatio = 2.4f;

	private int leftBorder;
	private int rightBorder;

	public static int versatz = 0;

	private static DateTime leftmostDay;
	private static DateTime rightmostDay;
	private static long timeSpanInTicks;

	public static Texture2D tex2d;
	public static List<BloodPressureMeasurement> measurements;
	/// <summary>
	/// Countdown read by Update: -1 means idle, 0 means copy on the next frame, and a positive
	/// value delays the copy by that many frames.
	/// </summary>
	private static int count = -1;

	private void Awake() {
		int y = (int)(parentPanel.rectTransform.anchorMin.y * Screen.height);
		int height = (int)((parentPanel.rectTransform.anchorMax.y-parentPanel.rectTransform.anchorMin.y)*Screen.height);
		leftBorder = (int)(0.077f * Screen.height);
		rightBorder = (int)(0.86f * Screen.height);


		// This equals rightBorder minus leftBorder, about 0.783 of the screen height; a 1000 pixel
		// high screen gives borders 77 and 860 and size 783.
		RenderTextureHandler.diagramTextureSize = Screen.height - leftBorder - (Screen.height - rightBorder);
		diagramRect = new Rect(leftBorder, y+0.30f*height, 0.783f*Screen.width, 0.58f*height);
	}

	// Use this for initialization
	void Start () {

		// Height is width divided by aspectRatio, so 783 wide gives 326 rows; Update reads this
		// size, so Start must run before a paint is copied.
		diagramTexture = new Texture2D (RenderTextureHandler.diagramTextureSize, (int)(RenderTextureHandler.diagramTextureSize/aspectRatio), TextureFormat.ARGB32, false);
		Sprite s = Sprite.Create(diagramTexture, new Rect(0,0,diagramTexture.width,diagramTexture.height), new Vector2(0.5f,0.5f));
		diagramImage.sprite = s;

		pos150 = GetYValue(150);
		pos120 = GetYValue(120);
		pos100 = GetYValue(100);
		pos80 = GetYValue(80);
		pos50 = GetYValue(50);

		xPos = -85.71429f;
		xGap = 28.571428f;


		matrixColorStatic = matrixColor;
		matrixColorBoldStatic = matrixColorBold;
		matrixColorGreenStatic = matrixColorGreen;
		systolicColorStatic = systolicColor;
		diastolicColorStatic = diastolicColor;
		pulseRateColorStatic = pulseRateColor;


	}

	void Update() {
		if (count > 0) {
			count--;
		} else if (count == 0) {
			// The previous readback is destroyed before a new one is made. Rows are taken from
			// leftClip upward, a band of diagramTexture's height centered vertically in the render
			// texture; a 783 high render texture and 326 high diagram give leftClip 228. Setting
			// count to -1 afterwards makes the copy happen once per paint.
			Destroy (tex2d);
			tex2d = GetTexture2D (RenderTextureHandler.rt);

			int leftClip = (RenderTextureHandler.rt.height - diagramTexture.height) / 2;
			Color[] c = tex2d.GetPixels (0, leftClip, diagramTexture.width, diagramTexture.height);
			diagramTexture.SetPixels (c);
			diagramTexture.Apply ();
			count--;
		}
	}


	public static void SetMeasurements(List<BloodPressureMeasurement> measurements) {
		BloodPressurePainter.measurements = measurements;
		print ("ref set");
	}
		

	/// <summary>
	/// Repaints the list last stored by SetMeasurements or an earlier paint.
	/// </summary>
	public static void PaintBloodPressure () {
		
		PaintBloodPressure (measurements);

	}

	public static void PaintBloodPressure (List<BloodPressureMeasurement> measurements) {
		
		BloodPressurePainter.measurements = measurements;
		ClearLabels ();
		RenderTextureHandler.ClearTexture ();
			
		Debug.Log ("Tex cleared");

		int start = measurements.Count-1;
		int end = start;
		DateTime now = DateTime.Now;
		// rightmostDay is 23:59:59 today shifted by versatz days, and leftmostDay is 00:00:01
		// timeSpan - 1 days earlier, so timeSpan 7 covers today and the six days before.
		rightmostDay = new DateTime (now.Year, now.Month, now.Day, 23, 59, 59);

		rightmostDay = rightmostDay.AddDays (versatz);

		leftmostDay = rightmostDay.AddDays (-1 * (DiagramControl.timeSpan - 1));
		leftmostDay = new DateTime (leftmostDay.Year, leftmostDay.Month, leftmostDay.Day, 0, 0, 1);
		timeSpanInTicks = rightmostDay.Ticks - leftmostDay.Ticks;

		BloodPressureMeasurement artificialMeasurement = new BloodPressureMeasurement ();
		artificialMeasurement.timeStamp = new DateTime (2000, 1, 1);
		// The scan walks from the end and stops at the first time stamp not after leftmostDay, so
		// it relies on Sort putting the newest last; only this lower bound is checked, so later
		// measurements are kept.
		measurements.Sort ();
		start = measurements.Count-1;
		PaintMatrix ();



		//select measurements for viewMode
		List<BloodPressureMeasurement> selectedMeasurements = new List<BloodPressureMeasurement>();
			while (start >= 0 && measurements[start].timeStamp.Ticks > leftmostDay.Ticks  ) {

			// Mode 0 keeps all, 1 keeps hours 3 to 9, 2 hours 10 to 15, 3 hours 16 to 22; other
			// values keep none, and hours 23 to 2 appear only in mode 0.
			switch (DiagramControl.viewMode) {
			case 0:
				selectedMeasurements.Add (measurements [start]);
				break;
			case 1:
				if (measurements [start].timeStamp.Hour >= 3 && measurements [start].timeStamp.Hour < 10) {
					selectedMeasurements.Add (measurements [start]);
				}
				break;
			case 2:
				if (measurements [start].timeStamp.Hour >= 10 && measurements [start].timeStamp.Hour < 16) {
					selectedMeasurements.Add (measurements [start]);
				}
				break;
			case 3:
				if (measurements [start].timeStamp.Hour >= 16 && measurements [start].timeStamp.Hour < 23) {
					selectedMeasurements.Add (measurements [start]);
				}
				break;
			default:
				break;
					
			}
			start--;
		}
			
		artificialMeasurement = new BloodPressureMeasurement ();
		artificialMeasurement.timeStamp = new DateTime (2000, 1, 1);
		// This year 2000 entry sorts first and lies before leftmostDay, so it stops both backward
		// loops before index -1, even when nothing was selected.
		selectedMeasurements.Add (artificialMeasurement);


		selectedMeasurements.Sort ();
		start = selectedMeasurements.Count-1;
		// Leaves end at the oldest selected index inside the window, so lines below join each
		// measurement to its predecessor down to that index.
		while (selectedMeasurements [start].timeStamp.Ticks > leftmostDay.Ticks) {
			end = start;
			start--;
		}



		start = selectedMeasurements.Count-1;
		int i = 1;
		float sumYi = 0;
		float sumXiSquare = 0;
		float sumXi = 0;
		float sumYiMalXi = 0;

		while (selectedMeasurements[start].timeStamp.Ticks > leftmostDay.Ticks){

			//for short time spans, mark the points
			if (DiagramControl.timeSpan < 30) {
				Diagram.DrawPoint (new Vector2 (GetXValue (selectedMeasurements [start].timeStamp), GetYValue (selectedMeasurements [start].systolic)), pointThickness, systolicColorStatic, 1);
				Diagram.DrawPoint (new Vector2 (GetXValue (selectedMeasurements [start].timeStamp), GetYValue (selectedMeasurements [start].diastolic)), pointThickness, diastolicColorStatic, 1);
				Diagram.DrawPoint (new Vector2 (GetXValue (selectedMeasurements [start].timeStamp), GetYValue (selectedMeasurements [start].pulseRate)), pointThickness, pulseRateColorStatic, 1);
			}

			//if there are more than one measurements left, draw lines from these
			if (start > end ) {

				Diagram.DrawLine (new Vector2 (GetXValue (selectedMeasurements [start].timeStamp), GetYValue (selectedMeasurements [start].systolic)), new Vector2 (GetXValue (selectedMeasurements [start - 1].timeStamp), GetYValue (selectedMeasurements [start - 1].systolic)), lineThickness, systolicColorStatic, 1);
				Diagram.DrawLine (new Vector2 (GetXValue (selectedMeasurements [start].timeStamp), GetYValue (selectedMeasurements [start].diastolic)), new Vector2 (GetXValue (selectedMeasurements [start - 1].timeStamp), GetYValue (selectedMeasurements [start - 1].diastolic)), lineThickness, diastolicColorStatic, 1);
				Diagram.DrawLine (new Vector2 (GetXValue (selectedMeasurements [start].timeStamp), GetYValue (selectedMeasurements [start].pulseRate)), new Vector2 (GetXValue (selectedMeasurements [start - 1].timeStamp), GetYValue (selectedMeasurements [start - 1].pulseRate)), lineThicknessPulse, pulseRateColorStatic, 1);

			}

			// Least-squares sums: y is the mean of systolic and diastolic, and x counts 1, 2, ...
			// from the newest measurement back.
			sumYi += (selectedMeasurements [start].systolic + selectedMeasurements [start].diastolic) / 2f;
			sumXiSquare += i * i;
			sumXi += i;
			sumYiMalXi += (selectedMeasurements [start].systolic + selectedMeasurements [start].diastolic) / 2f * i;

			start--;
			i++;
		}

		i--;

		// Two points are needed for a nonzero denominator. Example: newest mean 120 at x 1 and
		// older mean 130 at x 2 give sums 250, 3, 5 and 380, denominator 2·5 − 9 = 1, slope 10 and
		// n 110, so y = 10x + 110 passes through both.
		if (i > 1) {
			float d = sumXi * sumXi;
			//gerade: y= mx + n
			float n = (sumYi * sumXiSquare - sumXi * sumYiMalXi) / (i * sumXiSquare - d);
			float slope = (i * sumYiMalXi - sumYi * sumXi) / (i * sumXiSquare - d);
			//line of least square error: y= mx +n
		}

		count = 0;

	}

	/// <summary>
	/// Plots the last seven measurements, or all if fewer, in evenly spaced slots regardless of
	/// time, and writes their labels; with 10 measurements, indices 3 to 9 go to slots 0 to 6.
	/// </summary>
	public static void PaintBloodPressureOld (List<BloodPressureMeasurement> measurements) {
		ClearLabels ();
		RenderTextureHandler.ClearTexture ();
		PaintMatrixOld ();

		int start = 0;
		if (measurements.Count > 7)
			start = measurements.Count - 7;

		// draw points
		int k = 0;
		for (int i = start; i < measurements.Count; ++i) {
			Diagram.DrawPoint (new Vector2 (GetXValueOld (k), GetYValue (measurements [i].systolic)), pointThickness, systolicColorStatic, 1 );
			Diagram.DrawPoint (new Vector2 (GetXValueOld (k), GetYValue (measurements [i].diastolic)), pointThickness, diastolicColorStatic, 1);
			Diagram.DrawPoint (new Vector2 (GetXValueOld (k), GetYValue (measurements [i].pulseRate)), pointThickness, pulseRateColorStatic, 1);
			dateLabels [k] = measurements [i].GetDateLabel ();
			timeLabels [k] = measurements [i].GetTimeLabel ();
			k++;
		}


		// draw lines
		if (measurements.Count > 1) {
			k = 0;
			for (int i = start; i < measurements.Count - 1; ++i) {
				Diagram.DrawLine (new Vector2 (GetXValueOld (k), GetYValue (measurements [i].systolic)), new Vector2 (GetXValueOld (k + 1), GetYValue (measurements [i + 1].systolic)), lineThickness, systolicColorStatic, 1);
				k++;
			}

			k = 0;
			for (int i = start; i < measurements.Count - 1; ++i) {
				Diagram.DrawLine (new Vector2 (GetXValueOld (k), GetYValue (measurements [i].diastolic)), new Vector2 (GetXValueOld (k + 1), GetYValue (measurements [i + 1].diastolic)), lineThickness, diastolicColorStatic, 1);
				k++;
			}

			k = 0;
			for (int i = start; i < measurements.Count - 1; ++i) {
				Diagram.DrawLine (new Vector2 (GetXValueOld (k), GetYValue (measurements [i].pulseRate)), new Vector2 (GetXValueOld (k + 1), GetYValue (measurements [i + 1].pulseRate)), lineThickness, pulseRateColorStatic, 1);
				k++;
			}
		}

		count = 0;

	}

	/// <summary>
	/// Horizontal lines at 150, 100 and 50 use the grid color, and 80 and 120 the green color. One
	/// vertical line per day at 00:00:01 goes back timeSpan days from the shifted today, bold on
	/// Sundays. GetXValue needs the current paint's leftmostDay.
	/// </summary>
	public static void PaintMatrix() {
		DateTime day = DateTime.Now;
				day = new DateTime (day.Year, day.Month, day.Day, 0, 0, 1);
				day = day.AddDays (versatz);

		Diagram.DrawLine (new Vector2 (-100, pos150), new Vector2 (100, pos150), matrixThicknessHorizontal, matrixColorStatic, 1);
		Diagram.DrawLine (new Vector2 (-100, pos100), new Vector2 (100, pos100), matrixThicknessHorizontal, matrixColorStatic, 1);
		Diagram.DrawLine (new Vector2 (-100, pos50), new Vector2 (100, pos50), matrixThicknessHorizontal, matrixColorStatic, 1);

		Diagram.DrawLine (new Vector2 (-100, pos80), new Vector2 (100, pos80), matrixThicknessHorizontal, matrixColorGreenStatic, 1);
		Diagram.DrawLine (new Vector2 (-100, pos120), new Vector2 (100, pos120), matrixThicknessHorizontal, matrixColorGreenStatic, 1);

		Color lineColor;
		for (int i = 0; i < DiagramControl.timeSpan; i++) {
			if (day.DayOfWeek == DayOfWeek.Sunday) {
				lineColor = matrixColorBoldStatic;
			} else {
				lineColor = matrixColorStatic;

			}
			Diagram.DrawLine (new Vector2 (GetXValue (day), -100), new Vector2 (GetXValue (day), 95), matrixThickness, lineColor, 1);
			day = day.AddDays(-1);
		}
	} 
		
	public static void PaintMatrixOld() {
		

		Diagram.DrawLine (new Vector2 (-100, pos150), new Vector2 (100, pos150), matrixThickness, matrixColorStatic, 1);
		Diagram.DrawLine (new Vector2 (-100, pos100), new Vector2 (100, pos100), matrixThickness, matrixColorStatic, 1);
		Diagram.DrawLine (new Vector2 (-100, pos50), new Vector2 (100, pos50), matrixThickness, matrixColorStatic, 1);
		for (int i = 0; i < 7; i++) {
			Diagram.DrawLine (new Vector2 (GetXValueOld (i), -100), new Vector2 (GetXValueOld (i), 95), matrixThickness, matrixColorStatic, 1);
		}
	}

	private static float GetXValueOld(int index) {
		// from time [0..6] to screen [-100..100]
		return xPos + index * xGap;
	}

	/// <summary>
	/// leftmostDay maps to -100 and rightmostDay to 100; in a seven day window, noon of the fourth
	/// day gives about 0.
	/// </summary>
	private static float GetXValue( DateTime timeStamp) {
		float output;
		output = 1.0f * (timeStamp.Ticks - leftmostDay.Ticks) / timeSpanInTicks;
		// output between 0 and 1
		return output * 200 - 100;
	}

	/// <summary>
	/// (value - 25) * 4/3 - 100 spans -100 to 100 for 25 to 175, then dividing by 2.4 gives -41.7
	/// to 41.7; 120 gives 26.7 / 2.4 = 11.1.
	/// </summary>
	private static float GetYValue(float value) {
		return (((value - lowestValue) * (200f / 150) - 100)/ aspectRatio);
	}


	private static void ClearLabels() {
		for (int i = 0; i < 7;i++) {
			timeLabels [i] = string.Empty;
			dateLabels [i] = string.Empty;
		}
	}


	/// <summary>
	/// ReadPixels copies from the active render texture, so rt is made active first and reset
	/// after; Update destroys the returned texture at the next copy.
	/// </summary>
	private static Texture2D GetTexture2D(RenderTexture rt) {
		Rect texR = new Rect (0, 0, rt.width, rt.height);
		Texture2D tex = new Texture2D (rt.width, rt.height, TextureFormat.ARGB32, false);
		RenderTexture.active = rt;
		tex.ReadPixels (texR, 0, 0);

		tex.Apply ();
		RenderTexture.active = null; //can help avoid errors 
		return tex;
	}
		
	void OnGUI () {
	}

}
