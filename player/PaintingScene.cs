// The "Painting" scene, built in code as its scene file would hold it.
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public static class PaintingScene{

	public const string name = "Painting";

	public static void Register(){
		Engine.scenes[name] = Build;
		}

	/// <summary>What the painting scripts find by name, the canvas camera first so that its Start runs first.</summary>
	private static void Build(){
		// the layers' render texture assets, as big as CamScript's drawing texture
		int size = System.Math.Min(Screen.width, Screen.height) * 970 / 1000;
		new GameObject("CanvasCamera").AddComponent<Camera>().gameObject.AddComponent<CamScript>();
		new GameObject("DrawingTemplateHolder").AddComponent<DrawingTemplateHolder>();
		// the line layer, drawn on by HPDrawing's AntialiasedLines through this camera's target
		GameObject lines = Camera("CameraHPDrawing", size);
		lines.AddComponent<MeshRenderer>();
		HPDrawing drawing = lines.AddComponent<HPDrawing>();
		drawing.normalMaterial = new Material(Shader.Find("Unlit/Transparent")){name = "normal"};
		drawing.rubberMaterial = new Material(Shader.Find("Unlit/Rubber")){name = "rubber"};
		drawing.GetComponent<Renderer>().material = drawing.normalMaterial;
		Camera("CameraHPDrawing_temp", size);
		Camera("CameraHPDrawing_rubber", size);
		Camera("CameraHPDrawing_rubber2", size);
		Camera("PainterCamera", 0).AddComponent<FloodFill>();
		ColorPicker picker = new GameObject("ColorPicker").AddComponent<ColorPicker>();
		picker.x = 0.05f;
		picker.y = 0.1f;
		picker.width = 0.25f;
		picker.height = 0.25f;
		picker.visible = true;
		ColorAlphaPicker alphaPicker = new GameObject("ColorAlphaPicker").AddComponent<ColorAlphaPicker>();
		alphaPicker.x = 0.05f;
		alphaPicker.y = 0.4f;
		alphaPicker.visible = true;
		ColorViewer viewer = new GameObject("ColorViewer").AddComponent<ColorViewer>();
		viewer.x = 0.7f;
		viewer.y = 0.1f;
		viewer.drawTexture = new Texture2D(16, 16);
		viewer.drawTexture.SetPixels(Enumerable.Repeat(Color.white, 16 * 16).ToArray());
		new GameObject("GUIControl").AddComponent<GUIControl>();
		// the canvas is drawn by OnGUI; a click here shows the layers together (GetActualPainting) for `shot`
		RawImage canvas = new GameObject("Canvas").AddComponent<RawImage>();
		canvas.gameObject.AddComponent<Button>().onClick.AddListener(() => canvas.texture = CamScript.GetActualPainting());
		}

	/// <summary>A camera that renders into a texture of the given size (none for 0).</summary>
	private static GameObject Camera(string name, int size){
		Camera camera = new GameObject(name).AddComponent<Camera>();
		camera.targetTexture = size > 0 ? new RenderTexture(size, size, 0, RenderTextureFormat.ARGB32) : null;
		return camera.gameObject;
		}
	}
