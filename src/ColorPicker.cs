/*
 * Builds a hue-by-lightness colour table and its texture, sized from the screen height, and lets
 * the user pick from it. Update and OnGUI act only while visible is set and GUIControl.state is
 * COLOR_CHOOSE. Update maps the mouse into the table to get the hovered colour and a marker
 * position, and copies it to the clicked colour while the left button is held. OnGUI draws the
 * picker and a marker texture at the last hovered point.
 */
using UnityEngine;

public class ColorPicker : MonoBehaviour {
	public  Texture2D drawTexture;
	public  float x = 0.0f;		// picker x position 0..1
	public  float y = 0.0f;		// picker y position 0..1
	public  float width = 0.0f;		// picker width relative to screen height
	public  float height = 0.0f;		// picker height relative to screen height
	
	Color[] colors;
	/// <summary>
	/// Static, so every instance shares it and the last Start to run sets it.
	/// </summary>
	public  static Rect r;
	
	// currently hovered color
	public  Color currentHoveredColor;
	public  Color currentClickedColor;

	int textureLUTwidth;
	int textureLUTheight;

	Vector2 chosenPosition;
	public Texture2D chosenTexture;
	public Texture2D chosenTexture2;
	Rect chosenRect;
	Texture2D actualChosenTexture;

	Vector2 mousePosition;

	public bool visible = false;

	public void Awake() {
				currentClickedColor = new Color (0.0862745098f, 0.13725490196f, 0.756862745098f, 1.0f);
		}

	// Use this for initialization
	public void Start () {
		// Table size in pixels from screen height, e.g. 1080 * 0.3 truncates to 324.
		textureLUTwidth = (int)(Screen.height * width);
		textureLUTheight = (int)(Screen.height * height);
		// Create RECT for where to draw it
		r = new Rect(Screen.width * x, Screen.height * y, Screen.height * width, Screen.height * height);
		chosenRect = new Rect (0.0f, 0.0f, Screen.height * 0.02f, Screen.height * 0.02f);
		chosenPosition = new Vector2 ();
		// Draw color picker texture
		CreateColorPicker();    
	}
	
	// Create Color Picker Texture
	void CreateColorPicker() {
		float stepX = 1.0f / (textureLUTwidth - 1);
		float stepY = 1.0f / (textureLUTheight - 1);
		float X,Y,L,R,G,B,D,U,C;
		int i,j;

		Color[] hues = new Color[textureLUTwidth];
		i = 0;
		// One hue per column. X = 0 gives (0.5, 0, 0.5) and X = 0.25 gives (1, 0.5, 0).
		for (X = 0.0f; X < 1.0001f; X+=stepX){
			C = Mathf.Sin(2.0f * Mathf.PI * X) * 0.5f;
			R = 0.5f + C;
			G = 0.5f - Mathf.Cos(2.0f * Mathf.PI * X) * 0.5f;
			B = 0.5f - C;
			hues[i++] = new Color(R,G,B,1.0f);
		}

		colors = new Color[textureLUTwidth*textureLUTheight];
		i = 0;
		for (Y = 0.0f; Y < 1.0001f; Y+=stepY) {
			j=0; 
			// Rows with Y up to 0.5 blend from white toward the pure hue, e.g. Y = 0 gives U = 0
			// and D = 1, which is white. Rows above 0.5 blend from the hue toward black, e.g. Y =
			// 1 gives U = 0 and D = 0, which is black.
			if (Y <= 0.5f) {
				L = 1.0f - 2.0f * Y;
				D = L;
			} else {
				L = 2.0f * Y - 1.0f;
				D = 0.0f;
			}
			U = 1.0f - L;
			for (X = 0.0f; X < 1.0001f; X+=stepX){
				R = hues[j].r;
				G = hues[j].g;
				B = hues[j].b;
				j++;
				// desaturate according to Y
				R = R * U + D;
				G = G * U + D;
				B = B * U + D;
				colors[i++] = new Color(R,G,B,1.0f);
			}

		}

		// A texture that is already assigned is kept, but colors is still filled because Update
		// looks colours up in it.
		if (drawTexture) {
			return;
		}
		drawTexture = new Texture2D(textureLUTwidth, textureLUTheight, TextureFormat.ARGB32, false);
		// write to texture
		drawTexture.SetPixels( colors, 0);
		drawTexture.Apply(false, false);
	}

	void Update() {
		if (!visible) {
			return;
		}
		if (GUIControl.state != GUIControl.State.COLOR_CHOOSE) {
			return;
		}

		mousePosition = Input.mousePosition;
		mousePosition.y = Screen.height - mousePosition.y;
		
						if (r.Contains (mousePosition)) {
								Vector2 inverted = new Vector2 ();
								inverted.x = mousePosition.x - r.x;
								inverted.y = mousePosition.y - r.y;
								Vector2 textureCoord = new Vector2 ();
								textureCoord.x = inverted.x * textureLUTwidth / r.width;
								textureCoord.y = r.height - inverted.y * textureLUTheight / r.height;

								// Column plus row times width into the row-major table; the check
								// below skips indices outside it.
								int index = Mathf.FloorToInt(textureCoord.x) + Mathf.FloorToInt(textureCoord.y) * textureLUTwidth;
						if (index >= 0 && index < textureLUTwidth * textureLUTheight) {
						currentHoveredColor = colors [index];
						chosenPosition = mousePosition;
						// Rows in the lower half of the table (the lighter rows) get chosenTexture
						// as their marker, and the darker rows get chosenTexture2.
						if(textureCoord.y < textureLUTheight / 2.0f) {
							actualChosenTexture = chosenTexture;
						} else {
							actualChosenTexture = chosenTexture2;
						}
						}
								if (Input.GetMouseButton (0)) {
										currentClickedColor = currentHoveredColor;
								}
						}
		}

	void OnGUI() {
		if (!visible) {
			return;
		}
				if (GUIControl.state != GUIControl.State.COLOR_CHOOSE) {
						return;
				}
		// Show Color Picker
				GUI.depth = -1000;
		GUI.DrawTexture(r, drawTexture);
		// An x of 0 means no colour has been hovered yet, so no marker is drawn.
		if (chosenPosition.x != 0) {
						chosenRect.x = chosenPosition.x - chosenRect.width / 2;
						chosenRect.y = chosenPosition.y - chosenRect.height / 2;
						GUI.DrawTexture (chosenRect, actualChosenTexture);
				}
	}

	// Get current color
	public  Color GetCurrentHoveredColor() {
		return currentHoveredColor;
	}
	
	public  Color GetCurrentClickedColor() {
		return currentClickedColor;
	}
}
