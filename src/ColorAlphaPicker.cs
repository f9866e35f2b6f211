using UnityEngine;

public class ColorAlphaPicker : MonoBehaviour {
	public  Texture2D drawTexture;
	public int textureLUTwidth = 128;	// LUT texture width
	public int textureLUTheight = 16;	// LUT texture height
	public  float x = 0.0f;		// picker x position 0..1
	public  float y = 0.0f;		// picker y position 0..1
	
	Color[] colors;
	Rect r;
	
	// currently hovered color
	public Color currentHoveredColor;
	public Color currentClickedColor;
	Vector2 mousePosition;

	public  bool visible = false;

	// Use this for initialization
	public void Start () {
		// Create RECT for where to draw it
		r = new Rect(Screen.width * x, Screen.height * y, textureLUTwidth, textureLUTheight);
		// Draw color picker texture
		CreateColorPicker();    
		// Set current color to white
		currentClickedColor =  Color.white;
	}
	
	// Create Color Picker Texture
	void CreateColorPicker() {
		if (drawTexture) {
			Destroy(drawTexture);
		}
		drawTexture = new Texture2D(textureLUTwidth, textureLUTheight, TextureFormat.ARGB32, false);

		float stepX = 1.0f / (textureLUTwidth - 1);
		float stepY = 1.0f / (textureLUTheight - 1);


		colors = new Color[textureLUTwidth * textureLUTheight];
		int h=0;
		for (float x = 0; x < 1.0001; x+=stepX) {
			float c = Mathf.Pow(x,1.8f);
			colors[h] = new Color(c, c, c, 1.0f);
			h++;
		}
		h=textureLUTwidth;
		for (float y = stepY; y < 1.0001; y+=stepY) {
			int k=0;
			for (float x = 0; x < 1.0001; x+=stepX) {
				colors[h]=colors[k];
				h++;
				k++;
			}
		}
		
		// write to texture
		drawTexture.SetPixels( colors, 0);
		drawTexture.Apply(false, false);
	}
	
	// Draw new texture
	void OnGUI() {
		if (!visible) {
			return;
		}
		// Draw texture to GUI
		GUI.DrawTexture(r, drawTexture);

		mousePosition = Input.mousePosition;
		mousePosition.y = Screen.height - mousePosition.y;
		
		if (r.Contains(mousePosition)) {
			Vector2 inverted = new Vector2();
			inverted.x = mousePosition.x - r.x;
			inverted.y = mousePosition.y - r.y;
			Vector2 textureCoord = new Vector2();
			textureCoord.x = inverted.x * textureLUTwidth / r.width;
			currentHoveredColor = colors[Mathf.FloorToInt(textureCoord.x)];
			if (Input.GetMouseButton(0)) {
				currentClickedColor = currentHoveredColor;
			}
		}
	}

	public float GetCurrentHoveredAlphaColor() {
		return currentHoveredColor.r;
	}

	public float GetCurrentClickedAlphaColor() {
		return currentClickedColor.r;
	}

}
