/*
 * Tests of the painting scene's scripts, run both in a separate player through PlayerRun and in
 * process after LoadPainting has loaded the Painting scene. They draw lines, points and rubber
 * strokes into the line camera's render texture, flood-fill the painting, and step through undo
 * and redo. They also walk the template levels and packages and use the colour pickers. Each
 * result is checked by reading pixels back with At and comparing them through AssertColor's
 * tolerance.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>The painting scripts in the player's "Painting" scene (issue 11).</summary>
public class PaintingTests{

	/// <summary>
	/// Gives the scene five frames after loading before a test reads or drives its objects.
	/// </summary>
	private static void LoadPainting(){
		InProcess.Start();
		Engine.LoadScene("Painting");
		Program.Frames(5);
	}

	/// <summary>
	/// Reads from the row-major Pixels array: in a 100-wide texture, (3, 2) is index 203.
	/// </summary>
	private static Color At(Texture t, int x, int y){
		return t.Pixels[y * t.width + x];
	}

	/// <summary>
	/// Checks every channel, alpha included, against the tolerance, which defaults to 0.02.
	/// </summary>
	private static void AssertColor(Color expected, Color actual, float tolerance = 0.02f){
		Assert.True(Mathf.Abs(expected.r - actual.r) <= tolerance && Mathf.Abs(expected.g - actual.g) <= tolerance
			&& Mathf.Abs(expected.b - actual.b) <= tolerance && Mathf.Abs(expected.a - actual.a) <= tolerance, "expected " + expected + ", got " + actual);
	}

	[Fact]
	public void PlayerDrawsFillsAndShotsThePainting(){
		// The file goes in the data folder of a separate PlayerRun object; the path is absolute,
		// so the player running in another folder still writes it there.
		string file = System.IO.Path.Combine(new PlayerRun().dataPath, "painting.png");
		// A red line is drawn across y 500 and a green fill is started at (300, 300); then the
		// canvas is clicked and a shot taken.
		string output = new PlayerRun().Run("call Application.LoadLevel Painting", "frames 5", "call HPDrawing.DrawLine 0,500 1046,500 4 1,0,0,1 1",
			"call CamScript.FloodFill 300 300 0,1,0,1", "frames 1", "click Canvas", "shot Canvas " + file);
		Assert.DoesNotContain("error:", output);
		Texture2D shot = new Texture2D(2, 2);
		shot.LoadImage(System.IO.File.ReadAllBytes(file));
		// The fill must stop at the red line, so (300, 700) on the other side of it stays white.
		AssertColor(Color.red, shot.GetPixel(300, 500));
		AssertColor(Color.green, shot.GetPixel(300, 300), 0.01f);
		AssertColor(Color.white, shot.GetPixel(300, 700));
	}

	[Fact]
	public void LinesAreDrawnAntialiasedTheRubberErasesAndUndoRedoStepThroughStrokes(){
		LoadPainting();
		RenderTexture lines = GameObject.Find("CameraHPDrawing").GetComponent<Camera>().targetTexture;
		// PrepareLineDraw is called before the first stroke reaches the line texture.
		CamScript.PrepareLineDraw();
		HPDrawing.DrawLine(new Vector2(100, 500), new Vector2(900, 500), 5, Color.red, 2);
		AssertColor(Color.red, At(lines, 500, 500));
		// Scans 40 pixels across the stroke for an alpha strictly between 0 and 1, which is the
		// antialiased edge.
		bool soft = false;
		for(int y = 480; y < 520; y++){
			soft |= At(lines, 500, y).a > 0 && At(lines, 500, y).a < 1;
		}
		Assert.True(soft, "the stroke has no soft edge");
		// 100 pixels from the line nothing is drawn.
		Assert.Equal(0, At(lines, 500, 600).a);
		HPDrawing.DrawPoint(new Vector2(300, 200), new Color(0, 0, 1, 1));
		AssertColor(new Color(0, 0, 1, 1), At(lines, 300, 200));
		Program.Frames(1);
		// The rubber stroke lies between the Prepare and Finalize calls, with setRubber on only
		// for that stroke; where it passes, alpha is expected to be 0 whatever colour is given.
		CamScript.PrepareRubberDraw();
		HPDrawing.setRubber(true);
		HPDrawing.DrawLine(new Vector2(500, 400), new Vector2(500, 600), 5, Color.black, 1);
		HPDrawing.setRubber(false);
		CamScript.FinalizeRubberDraw();
		Program.Frames(1);
		Assert.Equal(0, At(lines, 500, 500).a);
		// (300, 500) is on the red line but away from the rubber stroke at x 500, so it keeps its
		// colour.
		AssertColor(Color.red, At(lines, 300, 500));
		// A frame runs after each undo before pixels are read: the first undo brings the erased
		// part back and the second removes the red line.
		CamScript.UndoLastStep();
		Program.Frames(1);
		AssertColor(Color.red, At(lines, 500, 500));
		CamScript.UndoLastStep();
		Program.Frames(1);
		Assert.Equal(0, At(lines, 300, 500).a);
		// Two redos replay both strokes: the line comes back and the rubber clears (500, 500)
		// again.
		CamScript.RedoLastStep();
		Program.Frames(1);
		CamScript.RedoLastStep();
		Program.Frames(1);
		AssertColor(Color.red, At(lines, 300, 500));
		Assert.Equal(0, At(lines, 500, 500).a);
	}

	[Fact]
	public void FloodFillStopsAtTheOutlineAndLinesAndUndoRedoStepThroughThreeChanges(){
		LoadPainting();
		// template art with a black ring from 20 to 80 percent
		Texture2D template = new Texture2D(100, 100);
		for(int y = 0; y < 100; y++){
			for(int x = 0; x < 100; x++){
				// True on the four sides of the square ring, from 20 to 80 on both axes.
				bool ring = (x == 20 || x == 80) && y >= 20 && y <= 80 || (y == 20 || y == 80) && x >= 20 && x <= 80;
				template.SetPixel(x, y, ring ? Color.black : Color.white);
			}
		}
		// The template is copied into the holder's texture, and originChanged is set and a frame
		// run before any drawing.
		Graphics.Blit(template, DrawingTemplateHolder.resizedTexture);
		CamScript.originChanged = true;
		Program.Frames(1);
		// A black line across y 500 makes a second boundary inside the ring.
		HPDrawing.DrawLine(new Vector2(0, 500), new Vector2(1046, 500), 2, Color.black, 1);
		Color[] fills = {Color.red, Color.green, new Color(0, 0, 1, 1), Color.yellow};
		// Four fills at the same point, each one over the colour of the previous one.
		foreach(Color c in fills){
			CamScript.FloodFill(400, 400, c);
			Program.Frames(1);
		}
		Texture2D painting = CamScript.GetActualPainting();
		// Only the last fill shows, while the area past the line and the area outside the ring
		// stay white.
		AssertColor(Color.yellow, At(painting, 400, 400), 0.01f);
		AssertColor(Color.white, At(painting, 400, 600));
		AssertColor(Color.white, At(painting, 100, 400));
		// Four undos are asked for, yet the test expects the first fill, red, to remain.
		for(int i = 0; i < 4; i++){
			CamScript.UndoLastStep();
			Program.Frames(1);
		}
		AssertColor(Color.red, CamScript.GetActualPainting().GetPixel(400, 400), 0.01f);
		// Four redos bring back yellow.
		for(int i = 0; i < 4; i++){
			CamScript.RedoLastStep();
			Program.Frames(1);
		}
		AssertColor(Color.yellow, CamScript.GetActualPainting().GetPixel(400, 400), 0.01f);
	}

	[Fact]
	public void TemplatesOfEveryLevelAndPackageAreLoaded(){
		LoadPainting();
		// The scene starts at level 1.
		Assert.Equal(1, DrawingTemplateHolder.level);
		for(int package = 0; package < 3; package++){
			// Levels 1 to 9 in each of packages 0 to 2.
			for(int level = 1; level < 10; level++){
				// Level 0 leaves the texture transparent white, so the white check after each
				// SetLevel shows that the level's art was loaded.
				DrawingTemplateHolder.SetLevel(0);
				AssertColor(new Color(1, 1, 1, 0), At(DrawingTemplateHolder.resizedTexture, 10, 10));
				DrawingTemplateHolder.packageLevel = package;
				Assert.True(DrawingTemplateHolder.SetLevel(level));
				// the blank placeholder art is white
				AssertColor(Color.white, At(DrawingTemplateHolder.resizedTexture, 10, 10));
			}
		}
		DrawingTemplateHolder.packageLevel = 0;
		DrawingTemplateHolder.SetLevel(6);
		// From level 6, forward succeeds once and is refused the second time, which leaves level
		// 7.
		Assert.True(DrawingTemplateHolder.LevelForward());
		Assert.False(DrawingTemplateHolder.LevelForward());
		Assert.Equal(7, DrawingTemplateHolder.level);
		Assert.True(DrawingTemplateHolder.LevelBack());
		// Packages go forward twice from 0 and are then refused; one step back leaves package 1.
		Assert.True(DrawingTemplateHolder.PackageForward());
		Assert.True(DrawingTemplateHolder.PackageForward());
		Assert.False(DrawingTemplateHolder.PackageForward());
		Assert.True(DrawingTemplateHolder.PackageBack());
		Assert.Equal(1, DrawingTemplateHolder.packageLevel);
	}

	[Fact]
	public void PickersChooseColourAndTransparencyAndTheViewerReturnsToDrawing(){
		LoadPainting();
		// Sets the picker state directly, without a button.
		GUIControl.state = GUIControl.State.COLOR_CHOOSE;
		// colour field at x 54..534, y 192..672 from the top of the 1080x1920 screen: its middle column, a quarter from the bottom
		Program.Run("mouse 294 1608 down");
		Program.Run("mouse 294 1608 up");
		// transparency strip at x 54..182, y 768..784 from the top
		Program.Run("mouse 118 1144 down");
		Program.Run("mouse 118 1144 up");
		Program.Frames(1);
		// 64 of 127 pixels, raised to the power 1.8, gives an alpha of about 0.29.
		float alpha = Mathf.Pow(64 / 127f, 1.8f);
		AssertColor(new Color(0.25f, 0.5f, 0.25f, alpha), GUIControl.pickedColor);
		// The viewer shows the picked colour at full alpha.
		AssertColor(new Color(0.25f, 0.5f, 0.25f, 1), ColorViewer.mainTexture.GetPixel(5, 5));
		// A click away from both pickers returns the state to drawing.
		Program.Run("mouse 800 1700 down");
		Program.Run("mouse 800 1700 up");
		Assert.Equal(GUIControl.State.DRAWING, GUIControl.state);
	}

	[Fact]
	public void FillRenderTargetKeepsToTheToleranceAndAddsBorderPixels(){
		LoadPainting();
		// FillRenderTarget is called directly on small textures, apart from the painting.
		FloodFill fill = GameObject.Find("PainterCamera").GetComponent<FloodFill>();
		Texture2D read = new Texture2D(20, 20);
		for(int y = 0; y < 20; y++){
			for(int x = 0; x < 20; x++){
				read.SetPixel(x, y, x == 10 ? Color.black : Color.white);
			}
		}
		// (3, 3) is off white by 0.05, within the 0.1 tolerance, so it is filled; (7, 7) is off by
		// 0.5 and is not.
		read.SetPixel(3, 3, new Color(0.95f, 0.95f, 0.95f, 1));
		read.SetPixel(7, 7, new Color(0.5f, 0.5f, 0.5f, 1));
		Texture2D write = new Texture2D(20, 20);
		// With 0 as the seventh argument the black column at x 10 stays unfilled; with 1 below,
		// that column is filled but x 11 beyond it is not.
		fill.FillRenderTarget(5, 5, Color.green, new Color(0.1f, 0.1f, 0.1f, 0.1f), read, write, 0, true);
		Assert.Equal(Color.green, write.GetPixel(3, 3));
		// (9, 19) is still reached, because the fill goes around the grey pixel up to the column.
		Assert.Equal(Color.green, write.GetPixel(9, 19));
		Assert.Equal(0, write.GetPixel(7, 7).a);
		Assert.Equal(0, write.GetPixel(10, 5).a);
		// The right half, beyond the black column, is never reached.
		Assert.Equal(0, write.GetPixel(15, 5).a);
		fill.FillRenderTarget(5, 5, Color.green, new Color(0.1f, 0.1f, 0.1f, 0.1f), read, write, 1, true);
		Assert.Equal(Color.green, write.GetPixel(10, 5));
		Assert.Equal(0, write.GetPixel(11, 5).a);
	}
}
