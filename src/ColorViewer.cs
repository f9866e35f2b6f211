/*
 * Shows a swatch texture while the interface is in colour-choose mode, recolouring it with the
 * picked colour and pulsing it when left alone. Start sizes the rectangles from the screen and
 * copies drawTexture into the shared mainTexture. Each Update resets the rectangle, then a press
 * inside it switches to drawing mode, a press outside it recolours both textures, and more than
 * two seconds without a press makes it pulse. OnGUI draws the result. The static recolour methods
 * use sizes and textures that Start creates, so Start must run before they are called.
 */
using UnityEngine;
using System.Linq;

public class ColorViewer : MonoBehaviour {

	public Texture2D drawTexture;
	public static Texture2D mainTexture;
	public float x;
	public float y;
	public float relWidth = 0.1f;
	public float relHeight = 0.05f;
	public static int width;
	public static int height;
	private Rect hoverRect;
	private Rect mainRect;
	private Rect mainRectOrigin;

	private float pumpTimer;
	private float waitingTime = 2;

	private static Texture2D hoverTexture = null;
	
	// Use this for initialization
	void Start () {
		// Both sizes scale with screen height, so the swatch keeps the same proportions on any
		// aspect ratio.
		width = (int)(relWidth * Screen.height);
		height = (int)(relHeight * Screen.height);
		hoverRect = new Rect(x * Screen.width + 0.02f * Screen.width,  y * Screen.height - 0.01f * Screen.height, width - 0.03f * Screen.height , 0.01f * Screen.height);
		mainRect = new Rect(x * Screen.width, y * Screen.height, width, height);
		mainRectOrigin = new Rect(mainRect.x, mainRect.y, mainRect.width, mainRect.height);
		hoverTexture = new Texture2D(width, height, TextureFormat.RGBA32, false );
		
		// Recolouring writes into this copy, so drawTexture's own pixels are left as they were.
		mainTexture = new Texture2D(drawTexture.width, drawTexture.height, TextureFormat.RGBA32, false );
		mainTexture.SetPixels(drawTexture.GetPixels());
		mainTexture.Apply();
	}
	
	// Update is called once per frame
	void Update () {
		if (GUIControl.state != GUIControl.State.COLOR_CHOOSE) {
						return;
				}
		
		mainRect.x = mainRectOrigin.x;
		mainRect.y = mainRectOrigin.y;
		mainRect.width = mainRectOrigin.width;
		mainRect.height = mainRectOrigin.height;

		if (Input.GetMouseButton(0)) {
			Vector2 mousePosition = Input.mousePosition;
				// Input.mousePosition counts y from the bottom while GUI rectangles count from the
				// top, so y is flipped before the hit test.
				mousePosition.y = Screen.height - mousePosition.y;
			if (mainRect.Contains(mousePosition)) {
				GUIControl.state = GUIControl.State.DRAWING;
				return;
			}
				setHoverColor();
				setMainColor();
				// Each press outside the swatch restarts the idle timer, which holds off the
				// pulse.
				pumpTimer = Time.time;
		} else {
				float t = Time.time - pumpTimer;

						if (t > waitingTime) {
			// The pulse has a period of 4/3 s. At a screen height of 1000 the deviation swings ±10
			// px, so the width varies by up to 20 px around the same centre.
			float waveTime = (t - waitingTime) * Mathf.PI * 1.5f;
								float deviation = Mathf.Sin (waveTime) * 0.01f * Screen.height;
								mainRect.x = mainRectOrigin.x - deviation;
								mainRect.y = mainRectOrigin.y - deviation;
								mainRect.width = mainRectOrigin.width + deviation * 2;
								mainRect.height = mainRectOrigin.height + deviation * 2;
						}
		}
	
	}
	
	void OnGUI(){
		if (GUIControl.state != GUIControl.State.COLOR_CHOOSE) {
						return;
				}
		GUI.depth = -999;
		GUI.DrawTexture(mainRect, mainTexture);
	}

	public static void setHoverColor(){
				Color[] colors = new Color[width * height];
				for (int i = 0; i < colors.Length; i++) {
						colors [i] = new Color (GUIControl.hoveredColor.r, GUIControl.hoveredColor.g, GUIControl.hoveredColor.b, GUIControl.hoveredColor.a);
				}
				hoverTexture.SetPixels(colors,0);
				hoverTexture.Apply();
	}

	public static void setMainColor(){
		Color[] colors = new Color[mainTexture.width * mainTexture.height];
		for (int i = 0; i < mainTexture.height; i++) {
						for (int j = 0; j < mainTexture.width; j++) {
			Color c = new Color(GUIControl.pickedColor.r, GUIControl.pickedColor.g, GUIControl.pickedColor.b, GUIControl.pickedColor.a);
			// Only the colour is replaced. Each pixel keeps its original alpha, so the shape of
			// drawTexture acts as a mask.
			c.a = mainTexture.GetPixel(j,i).a;
								colors [i * mainTexture.width + j] = c;
						}
				}
		mainTexture.SetPixels (colors,0);
		mainTexture.Apply ();
	}
}
