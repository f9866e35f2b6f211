/*
 * Keeps the painting surfaces and their undo history in static state, so drawing tools can reach
 * them through static methods. Awake sizes everything from the shorter screen side and allocates
 * two rings of undoBufferSize render textures, one for fill layers and one for saved line layers;
 * Start then takes the line texture from a named camera and points the rubber cameras at the
 * rings. Each Update raycasts the mouse onto the drawing plane and, from three ring cursors,
 * re-picks the current fill texture and the save slots that the static methods read. OnGUI and
 * GetActualRenderPainting stack the layers in the same order. Each new step records its kind, and
 * UndoLastStep/RedoLastStep walk those records.
 */
using UnityEngine;

public class CamScript : MonoBehaviour {
	/// <summary>
	/// Set in Update from the point under the mouse; when the ray misses, the previous hit is kept.
	/// </summary>
	public static Vector3 worldCoords = new Vector3(0.0f, 0.0f, 0.0f);
	public static Vector2 textureCoords = new Vector2(0.0f, 0.0f);
	/// <summary>
	/// Twice the x and z of the point hit through the top-right screen corner in Awake; stays 0 if
	/// that ray misses.
	/// </summary>
	public static float planeSizeX = 0.0f;
	public static float planeSizeZ = 0.0f;

	public static Rect drawingTextureRect;
	public static Rect drawingAreaRect;
	public static int screenTextureSize;
	/// <summary>
	/// The 256 default is replaced in Awake by 97% of the shorter screen side, e.g. 1080 * 970 /
	/// 1000 = 1047 in integer math.
	/// </summary>
	public static int drawingTextureSize = 256;
	public static Rect drawingTextureSmallRect;
	
	// not necessary to save for undo/redo
	static RenderTexture renderTexture;
	/// <summary>
	/// Target of the second rubber camera and output of CreateFinalTexture, which masks the line
	/// layer by the template alpha.
	/// </summary>
	static RenderTexture maskedRenderTexture;

	// render textures which will be saved and called when doing undo/redo
	static RenderTexture[] renderTextures;

	/// <summary>
	/// Ring capacity: Next and Before wrap every cursor at this value, and the step-kind flag
	/// arrays below take their length from it.
	/// </summary>
	static int undoBufferSize = 4;
	/// <summary>
	/// Number of steps that can be undone, capped at undoBufferSize - 1 (3), so one slot always
	/// holds the current state.
	/// </summary>
	static int undoBufferFillRate = 0;

	public static RenderTexture actualRenderTexture; // = renderTexture

	/// <summary>
	/// Refreshed in every Update from undoBufferRenderPos, so static methods see the slots chosen
	/// in the last frame.
	/// </summary>
	static RenderTexture actualRenderTextureSaveSlot;
	static RenderTexture lastRenderTextureSaveSlot;
	static RenderTexture nextRenderTextureSaveSlot; 
	
	/// <summary>
	/// undoBufferPos indexes the step-kind flags; the other two index the fill ring and the line
	/// ring. A line step moves only the render cursor and a flood fill only the fill cursor, so the
	/// three drift apart.
	/// </summary>
	static int undoBufferPos = 0;
	static int undoBufferFloodFillPos = 0;
	static int undoBufferRenderPos = 0;

	/// <summary>
	/// Kind of each recorded step: both flags false means a line stroke, and a rubber step sets
	/// only isUndoRubber.
	/// </summary>
	static bool[] isUndoFloodFill = new bool[undoBufferSize];
	static bool[] isUndoRubber = new bool[undoBufferSize];

	/// <summary>
	/// Count of undone steps that can still be redone; every new step sets it back to 0.
	/// </summary>
	static int undoSteps = 0;

	static RenderTexture tempRenderTexture;

	private Ray ray;
	private RaycastHit hit;
	static RenderTexture tempFloodFillTexture;

	public RenderTexture[] floodFillTexture;

	public static RenderTexture actualFloodFillTexture;
	public static RenderTexture nextFloodFillTexture;

	static RenderTexture outlineTexture;
	static RenderTexture floodFillOutline;

	//test:
	public RenderTexture test;

	/// <summary>
	/// Swapped in Awake so screenWidth is always the longer side, whatever the orientation.
	/// </summary>
	static int screenWidth;
	static int screenHeight;

	Camera cam;
	Camera camForMaskedRubber;

	void Awake() {
		ResetUndoRedoFunctionality ();

		screenWidth = Screen.width;
		screenHeight = Screen.height;

		if (screenHeight > screenWidth) {
			int cp = screenWidth;
			screenWidth = screenHeight;
			screenHeight = cp;
		}

		drawingTextureSize = screenHeight * 970 / 1000;
		screenTextureSize = screenHeight;
		// Example at 1920x1080: x = 420 + 129.6 = 549.6, y = 81, width = 1080 - 288 = 792, height
		// = 540 * 1.35 = 729.
		drawingAreaRect = new Rect((screenWidth - screenTextureSize) / 2 + 0.120f * screenHeight, 0.075f * screenHeight,screenTextureSize - 0.15f * screenWidth,screenTextureSize / 2.0f * 1.35f);

		ray = this.GetComponent<Camera>().ScreenPointToRay(new Vector3(screenWidth-1, screenHeight-1, 0));
		Physics.Raycast(transform.position, ray.direction, out hit);
		if (hit.collider != null) {
			planeSizeX = hit.point.x * 2;
			planeSizeZ = hit.point.z * 2;
		}

		// Fill ring; slot 0 is current until a flood fill or rubber step moves the cursor.
		floodFillTexture = new RenderTexture[undoBufferSize];
		for (int i = 0; i < undoBufferSize; i++) {
			floodFillTexture[i] = new RenderTexture(drawingTextureSize, drawingTextureSize, 0, RenderTextureFormat.ARGB32);
		}
		actualFloodFillTexture = floodFillTexture [0];

		renderTextures = new RenderTexture[undoBufferSize];
		for (int i = 0; i < undoBufferSize; i++) {
			renderTextures[i] = new RenderTexture(drawingTextureSize, drawingTextureSize, 0, RenderTextureFormat.ARGB32);
		}

		maskedRenderTexture = new RenderTexture (drawingTextureSize, drawingTextureSize, 0, RenderTextureFormat.ARGB32);
		tempFloodFillTexture = new RenderTexture (drawingTextureSize, drawingTextureSize, 0, RenderTextureFormat.ARGB32);
	}

	/// <summary>
	/// Must run after Awake, which creates actualFloodFillTexture and maskedRenderTexture before
	/// they are handed to cameras here. cam ends up as the rubber camera, and Update retargets it
	/// every frame.
	/// </summary>
	void Start () {
		// Render Texture is created by camera
		cam = GameObject.Find ("CameraHPDrawing").GetComponent<Camera> ();	
		renderTexture = cam.targetTexture;
		actualRenderTexture = renderTexture;
		
		cam = GameObject.Find ("CameraHPDrawing_temp").GetComponent<Camera> ();	
		tempRenderTexture = cam.targetTexture;	
		
		cam = GameObject.Find ("CameraHPDrawing_rubber").GetComponent<Camera> ();	
		cam.targetTexture = actualFloodFillTexture;

		camForMaskedRubber = GameObject.Find ("CameraHPDrawing_rubber2").GetComponent<Camera> ();	
		camForMaskedRubber.targetTexture = maskedRenderTexture;

		outlineTexture = new RenderTexture (drawingTextureSize, drawingTextureSize, 0, RenderTextureFormat.ARGB32);
		floodFillOutline = new RenderTexture (drawingTextureSize, drawingTextureSize, 0);

		// Depends on GUIArmatureAquarium.drawingBackGroundTextureRect; the small rect is half
		// size, moved right by 25% and down by 15% of the big width.
		drawingTextureRect = new Rect(GUIArmatureAquarium.drawingBackGroundTextureRect.x + 0.09f * screenHeight, -0.070f * drawingTextureSize, drawingTextureSize, drawingTextureSize);
		drawingTextureSmallRect = new Rect (drawingTextureRect);
		drawingTextureSmallRect.x += 0.25f * drawingTextureRect.width;
		drawingTextureSmallRect.y += 0.15f * drawingTextureRect.width;
		drawingTextureSmallRect.width *= 0.5f;
		drawingTextureSmallRect.height *= 0.5f;

		test = floodFillOutline;

	}

	/// <summary>
	/// Counts the first frames; OnGUI draws the template and outline only above 2 and the fill
	/// layer only above 3.
	/// </summary>
	int textureInitCount = 0;
	int tempFloodFillPos;

	void Update() {
				// not my best trick (as it is prepared for another feature), but solves a cropping texture initialization error
				if (textureInitCount < 4) {
						if (textureInitCount <= 3) {
							// During the first four frames, slot 0 is cleared to transparent white
							// and the final and outline textures are rebuilt; after that the
							// counter stays at 4.
							RenderTargetCopier.ClearRenderTarget(floodFillTexture[0], new Color(1.0f,1.0f,1.0f,0.0f));
							CreateFinalTexture();
							CreateOutlineTexture();
						}
					textureInitCount++;
				}
		
		// get position of mouse in world and on the texture
		ray = this.GetComponent<Camera>().ScreenPointToRay(new Vector3(Input.mousePosition.x, Input.mousePosition.y, 0));
		Physics.Raycast(transform.position, ray.direction, out hit);
		if (hit.collider != null) {
			worldCoords = hit.point;
			textureCoords = hit.textureCoord;		
		}

		// The rubber camera is pointed at the current fill slot every frame, so rubber strokes
		// always land in the slot the fill cursor selects.
		actualFloodFillTexture = floodFillTexture[undoBufferFloodFillPos];
		nextFloodFillTexture = floodFillTexture[Next(undoBufferFloodFillPos)];
		cam.targetTexture = actualFloodFillTexture;

		actualRenderTexture = renderTexture;
		actualRenderTextureSaveSlot = renderTextures[undoBufferRenderPos];
		lastRenderTextureSaveSlot = renderTextures[Before(undoBufferRenderPos)];
		nextRenderTextureSaveSlot = renderTextures[Next(undoBufferRenderPos)];

		isOutlineMode = GUIArmatureAquarium.fishOutlineState;
		tempFloodFillPos = undoBufferFloodFillPos;
	}
	

	/// <summary>
	/// Runs after Update, so the outline is rebuilt at most once per frame after originChanged is
	/// set.
	/// </summary>
	void LateUpdate() {
		if (originChanged) {
			CreateOutlineTexture();
			originChanged = false;
		}
	}

	/// <summary>
	/// Does nothing at template level 0; OnGUI then shows the raw line texture instead of the
	/// masked one.
	/// </summary>
	public static void CreateFinalTexture() {
		if (DrawingTemplateHolder.level != 0) {
			RenderTargetCopier.CopyTexturesAlphaMask(renderTexture, maskedRenderTexture, DrawingTemplateHolder.actualTexture);
		}
	}

	public static void CreateOutlineTexture() {
				RenderTargetCopier.CopyTexturesOutline (DrawingTemplateHolder.actualTexture, outlineTexture);
		}
	
	public static void Mask() {
	}

	public static bool isOutlineMode = true;
	public static bool allowedToDraw = false;

	public static bool originChanged = false;

	public static bool visible = true;
	public static bool isBigFish = true;

	private Rect drawingRect;

	/// <summary>
	/// Layers from bottom to top: template (outline mode only), fill, lines (masked when a template
	/// level is set in outline mode, raw otherwise), the temporary stroke, then the outline, each
	/// drawn over the ones before.
	/// </summary>
	void OnGUI () {
		if (!visible) {
			return;
		}
		GUI.depth = -10;

		if (isBigFish) {
			drawingRect = drawingTextureRect;
		} else {
			drawingRect = drawingTextureSmallRect;
		}


		if (textureInitCount > 2 && isOutlineMode && DrawingTemplateHolder.actualTexture != null){
			GUI.DrawTexture (drawingRect, DrawingTemplateHolder.actualTexture, ScaleMode.ScaleToFit, true);
		}
		if (textureInitCount > 3) {
			GUI.DrawTexture (drawingRect, actualFloodFillTexture, ScaleMode.StretchToFill, true);
		}
		if (isOutlineMode && DrawingTemplateHolder.level != 0) {
			if (!GUIArmatureAquarium.rubberState) {
				GUI.DrawTexture (drawingRect, maskedRenderTexture, ScaleMode.ScaleToFit, true);
			} else {
				GUI.DrawTexture (drawingRect, maskedRenderTexture, ScaleMode.ScaleToFit, true);
			}
		} else {
			GUI.DrawTexture (drawingRect, renderTexture, ScaleMode.ScaleToFit, true);
		}
		GUI.DrawTexture (drawingRect, tempRenderTexture, ScaleMode.StretchToFill, true);
		if (textureInitCount > 2) {
			GUI.DrawTexture (drawingRect, outlineTexture, ScaleMode.ScaleToFit, true);
		}
	}

	public static void ClearActualFloodFillTexture() {
		RenderTargetCopier.ClearRenderTarget (actualFloodFillTexture, new Color(1.0f,1.0f,1.0f,0.0f));
	}

	public static void ClearActualMaskedRenderTexture() {
		RenderTargetCopier.ClearRenderTarget (maskedRenderTexture, new Color(1.0f,1.0f,1.0f,0.0f));
	}

	public static RenderTexture GetActualRenderPainting() {
		return GetActualRenderPainting (true);
	}

	/// <summary>
	/// Builds a new texture on every call with the same layer order as OnGUI; GetActualPainting
	/// destroys it after reading, and any other caller owns it. With includeTemplate false, both
	/// the template and the outline layer are left out.
	/// </summary>
	public static RenderTexture GetActualRenderPainting(bool includeTemplate) {
		RenderTexture rt = new RenderTexture (drawingTextureSize, drawingTextureSize, 0, RenderTextureFormat.ARGB32);
		RenderTargetCopier.ClearRenderTarget (rt, new Color(1.0f,1.0f,1.0f,0.0f));
		if (isOutlineMode && includeTemplate && DrawingTemplateHolder.level > 0) {
			RenderTargetCopier.CopyTexturesAlphaBlending (DrawingTemplateHolder.actualTexture, rt);
		}
		RenderTargetCopier.CopyTexturesAlphaBlending (actualFloodFillTexture, rt);
		if (isOutlineMode) {
			if (DrawingTemplateHolder.level > 0) {
				RenderTargetCopier.CopyTexturesAlphaBlending (maskedRenderTexture, rt);
			} else {
				RenderTargetCopier.CopyTexturesAlphaBlending (actualRenderTexture, rt);
			}
		} else {
			RenderTargetCopier.CopyTexturesAlphaBlending (actualRenderTexture, rt);
		}
		if (includeTemplate) {
			RenderTargetCopier.CopyTexturesAlphaBlending (outlineTexture, rt);
		}
		return rt;
	}

	/// <summary>
	/// ReadPixels reads from RenderTexture.active, so the composite is made active for the read and
	/// the active texture is reset to null before the temporary is destroyed.
	/// </summary>
	public static Texture2D GetActualPainting() {
		RenderTexture rt = GetActualRenderPainting ();
		Rect rect = new Rect(0.0f, 0.0f, drawingTextureSize, drawingTextureSize);
		Texture2D tt = new Texture2D(drawingTextureSize, drawingTextureSize, TextureFormat.ARGB32, false);
		RenderTexture.active = rt;
		tt.ReadPixels(rect, 0, 0);
		RenderTexture.active = null;
		Destroy (rt);
		return tt;
	}

	/// <summary>
	/// Returns a new copy that the caller owns; later strokes do not change it.
	/// </summary>
	public static RenderTexture GetActualLinePainting() {
		RenderTexture rt = new RenderTexture (actualRenderTexture.width, actualRenderTexture.height, 0);
		RenderTargetCopier.CopyTexturesNoBlending (actualRenderTexture, rt);
		return rt;
	}

	/// <summary>
	/// Renders the drawing camera once more so its target is current, then reads a
	/// drawingTextureSize square from its lower-left corner.
	/// </summary>
	public static Texture2D GetActualLinePainting2D() {
		Rect rect = new Rect(0.0f, 0.0f, drawingTextureSize, drawingTextureSize);
		Texture2D tt = new Texture2D(drawingTextureSize, drawingTextureSize, TextureFormat.ARGB32, false);
		Camera cam = GameObject.Find ("CameraHPDrawing").GetComponent<Camera> ();	
		cam.Render ();
		RenderTexture.active = cam.targetTexture;
		tt.ReadPixels(rect, 0, 0);
		RenderTexture.active = null;
		return tt;
	}

	public static RenderTexture GetActualFloodFillPainting() {
		RenderTexture rt = new RenderTexture (actualFloodFillTexture.width, actualFloodFillTexture.height, 0);
		RenderTargetCopier.CopyTexturesNoBlending (actualFloodFillTexture, rt);
		return rt;
	}

	public static Texture2D GetActualFloodFillPainting2D() {
		Rect rect = new Rect(0.0f, 0.0f, drawingTextureSize, drawingTextureSize);
		Texture2D tt = new Texture2D(drawingTextureSize, drawingTextureSize, TextureFormat.ARGB32, false);
		RenderTexture.active = actualFloodFillTexture;
		tt.ReadPixels(rect, 0, 0);
		RenderTexture.active = null;
		return tt;
	}

	/// <summary>
	/// Destroys the texture it is given, so callers must not use it afterwards.
	/// </summary>
	public static void SetActualLinePainting(Texture texture) {
		Camera cam = GameObject.Find ("CameraHPDrawing").GetComponent<Camera> ();
		RenderTargetCopier.CopyTexturesNoBlending (texture, cam.targetTexture);
		Destroy (texture);
	}

	public static void SetActualFloodFillPainting(Texture texture) {
		RenderTargetCopier.CopyTexturesNoBlending (texture, actualFloodFillTexture);
		Destroy (texture);
	}

	
	/// <summary>
	/// Negative coordinates are ignored. The fill boundary is built by stacking template, fill,
	/// lines and outline into floodFillOutline. FillRenderTarget writes the new fill into
	/// tempFloodFillTexture; when it returns false, only the final texture is refreshed and no undo
	/// step is recorded.
	/// </summary>
	public static void FloodFill(int x, int y, Color color) {
		if (x < 0 || y < 0) {
			return;
		}
		Color colorTolerance = new Color (0.1f, 0.1f, 0.1f, 0.1f);
		RenderTargetCopier.CopyTexturesNoBlending (DrawingTemplateHolder.actualTexture, floodFillOutline);
		RenderTargetCopier.CopyTexturesAlphaBlending (actualFloodFillTexture, floodFillOutline);
		RenderTargetCopier.CopyTexturesAlphaBlending (actualRenderTexture, floodFillOutline);
		RenderTargetCopier.CopyTexturesAlphaBlending (outlineTexture, floodFillOutline);
		bool outline;
		if (DrawingTemplateHolder.level > 0) {
			outline = true;
		} else {
			outline = false;
		}
		FloodFill f = GameObject.Find ("PainterCamera").GetComponent<FloodFill> ();
		if (!f.FillRenderTarget (x, y, color, colorTolerance, floodFillOutline, tempFloodFillTexture, actualRenderTexture, 1, outline)) {
			CreateFinalTexture ();
			return;
		}
		// The slot references still come from the last Update. Example: cursor 1 means actual =
		// slot 1 and next = slot 2; the cursor becomes 2, slot 1 is copied into slot 2 with the
		// new fill blended on top, and slot 1 stays as the undo state.
		undoBufferFloodFillPos = Next(undoBufferFloodFillPos);

		isUndoFloodFill[undoBufferPos] = true;
		isUndoRubber[undoBufferPos] = false;
		undoBufferPos = Next(undoBufferPos);

		if (undoBufferFillRate < undoBufferSize - 1) {
				undoBufferFillRate++;
		}

		RenderTargetCopier.CopyTexturesNoBlending (actualFloodFillTexture, nextFloodFillTexture);
		RenderTargetCopier.CopyTexturesAlphaBlending (tempFloodFillTexture, nextFloodFillTexture);

		CreateFinalTexture ();

		// A new step discards any redo history.
		undoSteps = 0;
	}

	/// <summary>
	/// Only the counters are reset; ring cursors and stored textures stay as they are.
	/// </summary>
	public static void ResetUndoRedoFunctionality() {
		undoBufferFillRate = 0;
		undoSteps = 0;
	}
	
	/// <summary>
	/// Call before a line stroke: the live line texture is saved into the current slot and the
	/// render cursor moves on, so undo can copy that slot back.
	/// </summary>
	public static void PrepareLineDraw(){
		RenderTargetCopier.CopyTexturesNoBlending(actualRenderTexture, actualRenderTextureSaveSlot);

		undoBufferRenderPos = Next (undoBufferRenderPos);

		isUndoFloodFill[undoBufferPos] = false;
		isUndoRubber[undoBufferPos] = false;
		undoBufferPos = Next(undoBufferPos);
		undoSteps = 0;
		if (undoBufferFillRate < undoBufferSize - 1) {
			undoBufferFillRate++;
		}
	}

	/// <summary>
	/// A rubber stroke can change both layers, so the line texture is saved and the fill is copied
	/// into the next slot, and both cursors advance. The step kind is flagged here, but
	/// undoBufferPos moves only in FinalizeRubberDraw, which must follow.
	/// </summary>
	public static void PrepareRubberDraw() {
		RenderTargetCopier.CopyTexturesNoBlending(actualRenderTexture, actualRenderTextureSaveSlot);

		RenderTargetCopier.CopyTexturesNoBlending(actualFloodFillTexture, nextFloodFillTexture);

		undoBufferFloodFillPos = Next(undoBufferFloodFillPos);
		undoBufferRenderPos = Next (undoBufferRenderPos);

		isUndoFloodFill[undoBufferPos] = false;
		isUndoRubber[undoBufferPos] = true;
	}

	public static void FinalizeRubberDraw() {
		undoBufferPos = Next(undoBufferPos);
		if (undoBufferFillRate < undoBufferSize - 1) {
			undoBufferFillRate++;
		}
		undoSteps = 0;
	}

	/// <summary>
	/// Stops once undoBufferSize - 1 steps are undone or nothing is recorded. It steps back to the
	/// last record and reverts by its kind; a rubber step reverts both layers.
	/// </summary>
	public static void UndoLastStep() {
		if (undoSteps == undoBufferSize - 1) {
			return;
		}if(undoBufferFillRate == 0) {
			return;
		}
		undoBufferPos = Before (undoBufferPos);

		if (isUndoRubber[undoBufferPos]) {
			UndoFloodFill();
			UndoRender();
		} else if(isUndoFloodFill[undoBufferPos]) {
			UndoFloodFill();
		} else {
			UndoRender();
		}
		undoSteps++;
		undoBufferFillRate--;
			CreateFinalTexture();
	}
	
	/// <summary>
	/// Re-applies the record at the current position, then moves past it, reversing what
	/// UndoLastStep did.
	/// </summary>
	public static void RedoLastStep() {
		if (undoSteps == 0) {
			return;
		}

		if (isUndoRubber[undoBufferPos]) {
			RedoFloodFill();
			RedoRender();
		} else if (isUndoFloodFill [undoBufferPos]) {
			RedoFloodFill ();
		} else {
			RedoRender ();
		}
		undoBufferPos = Next(undoBufferPos);
		undoSteps--;
		undoBufferFillRate++;
		CreateFinalTexture();
	}

	/// <summary>
	/// The live lines are saved into the current slot before the previous slot is restored, so
	/// RedoRender can copy them back. Example: render cursor 2 saves live into slot 2, copies slot
	/// 1 to live and moves to 1; a redo then copies Next(1) = slot 2.
	/// </summary>
	public static void UndoRender() {
		RenderTargetCopier.CopyTexturesNoBlending(actualRenderTexture, actualRenderTextureSaveSlot);
		RenderTargetCopier.CopyTexturesNoBlending(lastRenderTextureSaveSlot, actualRenderTexture);

		undoBufferRenderPos = Before (undoBufferRenderPos);
	}

	public static void RedoRender() {
		RenderTargetCopier.CopyTexturesNoBlending (nextRenderTextureSaveSlot, actualRenderTexture);

		undoBufferRenderPos = Next (undoBufferRenderPos);
	}

	/// <summary>
	/// Only the cursor moves; the next Update selects the earlier slot, and the later slot keeps
	/// its contents for redo.
	/// </summary>
	public static void UndoFloodFill() {
		undoBufferFloodFillPos = Before(undoBufferFloodFillPos);
	}

	public static void RedoFloodFill() {
		
		undoBufferFloodFillPos = Next(undoBufferFloodFillPos);
	}

	/// <summary>
	/// Wraps forward, e.g. 3 goes to 0 when undoBufferSize is 4; Before wraps 0 back to 3.
	/// </summary>
	static int Next(int n) {
		if (n == undoBufferSize - 1) {
			return 0;
		}
		return n + 1;
	}

	static int Before(int n) {
		if (n == 0) {
			return undoBufferSize - 1;
		}
		return n - 1;
	}
}
