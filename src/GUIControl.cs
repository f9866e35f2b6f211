/*
 * Keeps the drawing screen's current state and the colour picked in the colour and transparency
 * pickers in static fields that other scripts read. Awake finds both pickers and resets the state
 * to drawing. Start reads a first colour, and Update refreshes the colours each frame only while
 * the state is colour choosing.
 */
using UnityEngine;

public class GUIControl : MonoBehaviour {
	/* This script controls all the GUI elements from Drawing level, like color picking, game menu and shop interface.
	 * 
	 */

	private GameObject colorPicker, colorAlphaPicker;
	private ColorPicker colorPickerScript;
	private ColorAlphaPicker colorAlphaPickerScript;

	/// <summary>
	/// Colour from the picker, with its alpha replaced by the transparency picker's clicked value;
	/// hoveredColor is built the same way from the hovered colour.
	/// </summary>
	public static Color pickedColor;
	public static Color hoveredColor;
	public static State state;

	public enum State {
		DRAWING = 0,
		COLOR_CHOOSE = 1,
		SHARING = 2,
		SHOPPING = 3,
		WARN_FISH_COUNT = 4,
		WARN_OBJECT_COUNT = 5,
		WARN_FISH_DELETE = 6,
		WARN_NEW_TEMPLATE = 7
	};

	private float frameTime;

	//DEBUG
	float time;
	Rect timeRect;
	private float myTime;
	private float delta;
	//DEBUG END

	// Use this for initialization
	void Awake () {
		colorPicker = GameObject.Find ("ColorPicker");
		colorAlphaPicker = GameObject.Find ("ColorAlphaPicker");
		// GameObject.Find returns null for a missing name, so both pickers must exist in the scene
		// or these lookups throw.
		colorPickerScript = colorPicker.GetComponent<ColorPicker>();
		colorAlphaPickerScript = colorAlphaPicker.GetComponent<ColorAlphaPicker>();
		state = State.DRAWING;

	}
	void Start()
	{
		updateColor ();
		timeRect = new Rect (100,50, 100, 50);


	}
	
	// Update is called once per frame
	void Update () {
		if (state != State.COLOR_CHOOSE)
			return;
		updateColor ();
	}

	void OnGUI()
	{
	}

	private void updateColor()
	{
		//save current picked color to fade colorpicker through objects (if object changed update this color in CamScript)
		pickedColor = colorPickerScript.GetCurrentClickedColor ();
		pickedColor.a = colorAlphaPickerScript.GetCurrentClickedAlphaColor ();

		//save hovered color to fade the colorpicker (avoids flickering white cube)
		hoveredColor = colorPickerScript.GetCurrentHoveredColor ();
		hoveredColor.a = colorAlphaPickerScript.GetCurrentClickedAlphaColor ();
	}
}
