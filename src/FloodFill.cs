/*
 * Performs a scanline flood fill on pixel arrays read back from render textures and writes the
 * result into textures. Fill seeds LinearFill, which fills one horizontal run and pushes it onto a
 * stack. The main loop pops runs and starts new runs from matching unvisited pixels in the rows
 * above and below, then EnlargeBorders can grow the filled region. The render-texture overloads
 * read the pixels, call Fill and copy the result back. Fill keeps its working arrays in fields, so
 * one fill must finish before the next one starts.
 */
using UnityEngine;
using System.Collections.Generic;

public class FloodFill : MonoBehaviour {
	/// <summary>
	/// One filled horizontal run on row Y, from StartX to EndX inclusive. The short fields limit
	/// coordinates to 32767.
	/// </summary>
	private struct FloodFillRange
	{
		public short StartX;
		public short EndX;
		public short Y;
		public short Dummy;
	};
	
	private Color fillColor;
	private Color startColor;
	private Color minColor;
	private Color maxColor;
	private Color col;
	
	private Color[] colorMapRead;
	private Color[] colorMapWrite;
	private bool[] visitedPixels;
	private bool[] visitedPixels2;
	private int bitmapWidth;
	private int bitmapHeight;
	private List<FloodFillRange> ranges;
	
	private Texture2D pixelTexture;
	private Rect pixelRect = new Rect(0, 0, 1, 1);
	private RenderTexture pixelRenderTexture;
	
	private RenderTexture renderTextureRead;
	private RenderTexture renderTextureWrite;
	private RenderTexture t_renderTextureRead;
	private bool isRetina;
	
	void Awake() {
		pixelTexture = new Texture2D( 1, 1 );
		pixelRenderTexture = new RenderTexture( 1, 1, 0 );
		
		// Screens taller than 1000 pixels set isRetina. This makes Start allocate a half-size read
		// copy and makes the fill halve the click coordinates.
		if (Screen.height > 1000) {
			isRetina = true;
		}
		
	}

	void Start() {
		if(!isRetina) {
			t_renderTextureRead = new RenderTexture(CamScript.drawingTextureSize, CamScript.drawingTextureSize, 0, RenderTextureFormat.ARGB32);
		} else {
			t_renderTextureRead = new RenderTexture(CamScript.drawingTextureSize / 2, CamScript.drawingTextureSize / 2, 0, RenderTextureFormat.ARGB32);
		}

	}

	private void Fill(int x, int y, Color _fillColor, Color _tolerance, Color[] _colorMapRead, Color[] _colorMapWrite, int _bitmapWidth, int _bitmapHeight, int numBorderPixels, bool ignoreAlpha)
	{
		if (x < 0 || x >= _bitmapWidth || y < 0 || y >= _bitmapHeight)
		{
			return;
		}
		
		fillColor = _fillColor; 
		colorMapRead = _colorMapRead;
		colorMapWrite = _colorMapWrite;
		bitmapWidth = _bitmapWidth;
		bitmapHeight = _bitmapHeight;
		// visitedPixels records every filled pixel, so each pixel is filled only once and the loop
		// comes to an end.
		visitedPixels = new bool[bitmapWidth * bitmapHeight];
		ranges = new List<FloodFillRange>();
		
		
		startColor = colorMapRead[bitmapWidth * y + x];
		// Tolerance extends both ways on each channel. A start red of 0.5 with a tolerance of 0.1
		// accepts red from 0.4 to 0.6.
		minColor = startColor - _tolerance;
		maxColor = startColor + _tolerance; 
		
		LinearFill(x, y, ignoreAlpha);
		
		while (ranges.Count > 0)
		{
			// Runs are taken from the end of the list, so the list works as a stack.
			FloodFillRange range = ranges[ranges.Count - 1];
			ranges.RemoveAt(ranges.Count - 1);
			
			// Both indices start above and below StartX and advance with i, so they point at the
			// pixel being tested in rows Y-1 and Y+1.
			int rangePxIdx = (bitmapWidth * range.Y) + range.StartX;
			int downPxIdx = rangePxIdx + bitmapWidth;
			int upPxIdx = rangePxIdx - bitmapWidth;

			int upY = range.Y - 1;
			int downY = range.Y + 1;

			float colorAlpha;
			
			for(int i = range.StartX; i <= range.EndX; i++)
			{
				//Check Up
				if(range.Y > 0)
				{
					if(!visitedPixels[upPxIdx])
					{
						col = colorMapRead[bitmapWidth * upY + i];
						
						// With ignoreAlpha, every tested pixel's alpha counts as 1, so only the
						// RGB channels vary in the test.
						if (ignoreAlpha) {
							colorAlpha = 1;
						} else {
							colorAlpha = col.a;
						}
						
						if(col.r >= minColor.r && col.r <= maxColor.r && 
						   col.g >= minColor.g && col.g <= maxColor.g &&
						   col.b >= minColor.b && col.b <= maxColor.b &&
						   colorAlpha >= minColor.a && colorAlpha <= maxColor.a)
						{
							// Pure black pixels never start a run, and LinearFill stops at them
							// too, so black outlines act as walls.
							if(col.r != 0 || col.g != 0 || col.b != 0) {
							LinearFill(i, upY, ignoreAlpha);
							}
						}
					}
				}
				//Check Down
				if(range.Y < bitmapHeight - 1)
				{
					if(!visitedPixels[downPxIdx])
					{
						col = colorMapRead[bitmapWidth * downY + i]; 
						
						if (ignoreAlpha) {
							colorAlpha = 1;
						} else {
							colorAlpha = col.a;
						}
						
						if(col.r >= minColor.r && col.r <= maxColor.r && 
						   col.g >= minColor.g && col.g <= maxColor.g &&
						   col.b >= minColor.b && col.b <= maxColor.b &&
						   colorAlpha >= minColor.a && colorAlpha <= maxColor.a)
						{
							if(col.r != 0 || col.g != 0 || col.b != 0) {
							LinearFill(i, downY, ignoreAlpha);
							}
						}
					}
				}
				
				downPxIdx++;
				upPxIdx++;
			}
		}

		// The region grows only after the whole fill has finished, so the growth works on the
		// final visited set.
		if(numBorderPixels > 0) {
			EnlargeBorders(numBorderPixels, fillColor);
		}

		ranges.Clear();
		colorMapRead = null;
		colorMapWrite = null;
		visitedPixels = null;
	}
	
	private void LinearFill(int x, int y, bool ignoreAlpha)
	{
		// The seed pixel is written without a test, because Fill and the main loop have already
		// tested it.
		int lFillLoc = x; 
		int pxIdx = (bitmapWidth * y) + x;
		
		float colorAlpha;
		
		while (true)
		{
			colorMapWrite[pxIdx] = fillColor;
			
			visitedPixels[pxIdx] = true;
			
			lFillLoc--; 
			pxIdx--; 
			
			// lFillLoc is checked before visitedPixels, so a step past the left edge is never
			// looked up.
			if (lFillLoc < 0 || visitedPixels[pxIdx]) {
				break;
			}
			
			col = colorMapRead[pxIdx];
			if (ignoreAlpha) {
				colorAlpha = 1;
			} else {
				colorAlpha = col.a;
			}
			
			// The walk stops at the first pixel that is out of tolerance on any channel or pure
			// black, and that pixel stays unfilled.
			if(col.r < minColor.r || col.r > maxColor.r || 
			   col.g < minColor.g || col.g > maxColor.g ||
			   col.b < minColor.b || col.b > maxColor.b ||
			   colorAlpha  < minColor.a || colorAlpha > maxColor.a ||
			   (col.r == 0 && col.g == 0 && col.b == 0))
			{
				break;
			}
		}
		
		// This undoes the last step. With seed x = 5, matches at 4 and 3 and black at 2, the walk
		// ends with lFillLoc at 2, and this line restores it to 3.
		lFillLoc++;
		
		int rFillLoc = x;
		pxIdx = (bitmapWidth * y) + x;
		
		while (true)
		{
			colorMapWrite[pxIdx] = fillColor;
			
			visitedPixels[pxIdx] = true;
			
			rFillLoc++; 
			pxIdx++; 
			
			if (rFillLoc >= bitmapWidth || visitedPixels[pxIdx]) {
				break;
			}
			
			col = colorMapRead[pxIdx];
			
			if (ignoreAlpha) {
				colorAlpha = 1;
			} else {
				colorAlpha = col.a;
			}
			
			
			if(col.r < minColor.r || col.r > maxColor.r || 
			   col.g < minColor.g || col.g > maxColor.g ||
			   col.b < minColor.b || col.b > maxColor.b ||
			   colorAlpha < minColor.a || colorAlpha  > maxColor.a ||
			   (col.r == 0 && col.g == 0 && col.b == 0))
			{
				break;
			}
		}
		
		// rFillLoc also steps back to the last filled pixel, so the stored run is inclusive at
		// both ends.
		rFillLoc--;
		FloodFillRange r = new FloodFillRange();
		r.StartX = (short)lFillLoc;
		r.EndX = (short)rFillLoc;
		r.Y = (short)y;
		
		ranges.Add(r);
	}

	private void EnlargeBorders(int numBorderPixels, Color fcolor) {

		// Each pass grows the filled area by one pixel in the four axis directions, so two passes
		// reach every pixel within two horizontal-plus-vertical steps.
		for(int borderCntr = 0; borderCntr < numBorderPixels; borderCntr ++) {

			// New pixels go into a separate array so that a pass grows only from pixels filled
			// before it started, not from pixels it has just painted.
			visitedPixels2 = new bool[bitmapWidth * bitmapHeight];
			
			int pxIdx;
			int wpx;
			int hpx;
			int wpxt;
			int hpxt;
			int pxIdxt;
			
			for (hpx = bitmapHeight - 1; hpx >= 0; hpx--) {
				for (wpx = bitmapWidth - 1; wpx >= 0; wpx--) {
					if(visitedPixels[bitmapWidth * hpx + wpx]) {
						wpxt = wpx;
						hpxt = hpx-1;
						
						if (wpxt >= 0 && wpxt < bitmapWidth && hpxt >= 0 && hpxt < bitmapHeight) {
							pxIdxt = (bitmapWidth * hpxt) + wpxt;
							if (!visitedPixels[pxIdxt]) {
								// Neighbours are painted whatever their colour, including black
								// outline pixels.
								colorMapWrite[pxIdxt] = fcolor;
								visitedPixels2[pxIdxt] = true;
							} 
						}
						
						wpxt = wpx-1;
						hpxt = hpx;
						
						if (wpxt >= 0 && wpxt < bitmapWidth && hpxt >= 0 && hpxt < bitmapHeight) {
							pxIdxt = (bitmapWidth * hpxt) + wpxt;
							if (!visitedPixels[pxIdxt]) {
								colorMapWrite[pxIdxt] = fcolor;
								visitedPixels2[pxIdxt] = true;
							} 
						}
						
						wpxt = wpx+1;
						hpxt = hpx;
						
						if (wpxt >= 0 && wpxt < bitmapWidth && hpxt >= 0 && hpxt < bitmapHeight) {
							pxIdxt = (bitmapWidth * hpxt) + wpxt;
							if (!visitedPixels[pxIdxt]) {
								colorMapWrite[pxIdxt] = fcolor;
								visitedPixels2[pxIdxt] = true;
							} 
						}
						
						wpxt = wpx;
						hpxt = hpx+1;
						
						if (wpxt >= 0 && wpxt < bitmapWidth && hpxt >= 0 && hpxt < bitmapHeight) {
							pxIdxt = (bitmapWidth * hpxt) + wpxt;
							if (!visitedPixels[pxIdxt]) {
								colorMapWrite[pxIdxt] = fcolor;
								visitedPixels2[pxIdxt] = true;
							} 
						}
					}
				}
		    } 
			
			// Merging after the pass lets the next pass grow outward from the new ring.
			for (pxIdx = bitmapWidth * bitmapHeight - 1; pxIdx >= 0; pxIdx--) {
				if(visitedPixels2[pxIdx]) {
					visitedPixels[pxIdx] = true;
				}
			}
			
			visitedPixels2 = null;
		}
	}
	
	public void FillRenderTarget(int _x, int _y, Color _fillColor, Color _colorTolerance, RenderTexture _renderTexture) {
		RenderTexture oldTexture = RenderTexture.active;
		
		RenderTexture.active = _renderTexture;
		
		Texture2D workTexture = new Texture2D(_renderTexture.width, _renderTexture.height, TextureFormat.RGBA32, false);
		
		// ReadPixels reads from RenderTexture.active, which is why the target is made active
		// first.
		workTexture.ReadPixels(new Rect(0, 0, _renderTexture.width, _renderTexture.height), 0, 0);
		workTexture.Apply();
		Color[] colorMap = workTexture.GetPixels(0);
		
		// Reading and writing share one array, so filled pixels change in place while
		// visitedPixels stops them from being tested again. No border growth is applied, and alpha
		// is ignored.
		Fill(_x, _y, _fillColor, _colorTolerance, colorMap, colorMap, _renderTexture.width, _renderTexture.height,0,true);
		
		workTexture.SetPixels(colorMap);
		workTexture.Apply();
		
		Graphics.Blit(workTexture, _renderTexture);
		
		
		Destroy(workTexture);
		RenderTexture.active = oldTexture;
	}
	
	public bool FillRenderTarget(int _x, int _y, Color _fillColor, Color _colorTolerance, RenderTexture _renderTextureRead, RenderTexture _renderTextureWriteToFloodFillTexture, RenderTexture _renderTextureWriteToLineTexture, int numBorderPixels, bool ignoreAlpha) {
		renderTextureRead = _renderTextureRead;
		renderTextureWrite = _renderTextureWriteToFloodFillTexture;
		
		RenderTexture oldTexture = RenderTexture.active;
		
		// The source is copied into the read copy, which is half size when isRetina is set, and
		// every read below uses that copy.
		RenderTargetCopier.CopyTexturesNoBlending (_renderTextureRead, t_renderTextureRead);
		
		RenderTexture.active = t_renderTextureRead; 

		Texture2D workTextureRead = new Texture2D(t_renderTextureRead.width, t_renderTextureRead.height, TextureFormat.RGBA32, false);
		
		workTextureRead.ReadPixels(new Rect(0, 0, t_renderTextureRead.width, t_renderTextureRead.height), 0, 0);
		workTextureRead.Apply();

		Color clickedPixelColor;

		if (isRetina) {
			clickedPixelColor = workTextureRead.GetPixel(_x/2, _y/2);
		} else {
			clickedPixelColor = workTextureRead.GetPixel(_x, _y);
		}

		// With ignoreAlpha set, a click on a mostly transparent or pure black pixel fills nothing
		// and returns false.
		if(clickedPixelColor.a < 0.5f || (clickedPixelColor.r == 0 && clickedPixelColor.g == 0 && clickedPixelColor.b == 0)) {
			if (ignoreAlpha) {
				Destroy(workTextureRead);
				return false;
			}
		}

		Texture2D workTextureWriteToFloodFillTexture = new Texture2D(t_renderTextureRead.width, t_renderTextureRead.height, TextureFormat.RGBA32, false);

		// A click on an opaque, non-white pixel fills with no border growth. Any other click keeps
		// the border count and sets the fill alpha to 0.997.
		if ((clickedPixelColor.a == 1) && (clickedPixelColor.r != 1 || clickedPixelColor.g != 1 || clickedPixelColor.b != 1)) {
			numBorderPixels = 0;
		} else {
			_fillColor.a = 0.997f;
		}

		if (isRetina) {
			FillRenderTarget(_x/2, _y/2, _fillColor, _colorTolerance, workTextureRead, workTextureWriteToFloodFillTexture, numBorderPixels, ignoreAlpha);
		} else {
			FillRenderTarget(_x, _y, _fillColor, _colorTolerance, workTextureRead, workTextureWriteToFloodFillTexture, numBorderPixels, ignoreAlpha);
		}
		
		// A click on a translucent or white pixel replaces the flood-fill texture's content. Any
		// other click runs PrepareLineDraw and alpha-blends the fill onto the line texture.
		if ((clickedPixelColor.a < 1) || (clickedPixelColor.r == 1 && clickedPixelColor.g == 1 && clickedPixelColor.b == 1)) {
			RenderTargetCopier.CopyTexturesNoBlending(workTextureWriteToFloodFillTexture, _renderTextureWriteToFloodFillTexture);
		} else {
			CamScript.PrepareLineDraw();
			RenderTargetCopier.CopyTexturesAlphaBlending(workTextureWriteToFloodFillTexture, _renderTextureWriteToLineTexture);
		}
		
		Destroy(workTextureRead);
		Destroy(workTextureWriteToFloodFillTexture);
		RenderTexture.active = oldTexture;	

		// The return value shows which target was written: true for the flood-fill texture, false
		// for the line texture.
		if ((clickedPixelColor.a < 1) || (clickedPixelColor.r == 1 && clickedPixelColor.g == 1 && clickedPixelColor.b == 1)) {
			return true;
		} else {
			return false;
		}
		
	}
	
	public void FillRenderTarget(int _x, int _y, Color _fillColor, Color _colorTolerance, Texture2D WorkTextureRead, Texture2D WorkTextureWrite, int numBorderPixels, bool ignoreAlpha) {
		Color[] colorMapRead = WorkTextureRead.GetPixels(0);
		
		// A new array holds default colours of (0,0,0,0), so every pixel outside the filled region
		// comes out fully transparent.
		Color[] colorMapWrite = new Color[WorkTextureRead.width * WorkTextureRead.height];
		
		// Width and height come from the write texture, so it must be the same size as the read
		// texture.
		Fill(_x, _y, _fillColor, _colorTolerance, colorMapRead, colorMapWrite, WorkTextureWrite.width, WorkTextureWrite.height, numBorderPixels, ignoreAlpha);
		
		WorkTextureWrite.SetPixels(colorMapWrite);
		WorkTextureWrite.Apply();
		
		colorMapRead = null;
		colorMapWrite = null;
	} 
	
	private Color GetPixel(int x, int y) {
		// Copies the single pixel at normalised coordinates x/width, y/height into the 1×1 render
		// texture and reads it back. It needs renderTextureRead, which the nine-argument overload
		// sets.
		RenderTargetCopier.CopyTexturesOnePixel (renderTextureRead, pixelRenderTexture, 1f*x/renderTextureRead.width, 1f*y/renderTextureRead.height);
		
		RenderTexture.active = pixelRenderTexture;
		pixelTexture.ReadPixels( pixelRect, 0, 0 );
		RenderTexture.active = null;
		return pixelTexture.GetPixel( 0, 0 );
	}
	
	private void SetPixel(int x, int y) {
		pixelRect.x = x;
		pixelRect.y = y;
		// Draws the 1×1 pixel texture at (x, y) into renderTextureWrite, then sets
		// RenderTexture.active to null instead of restoring the previous target.
		RenderTexture.active = renderTextureWrite;
		Graphics.DrawTexture( pixelRect, pixelTexture );
		RenderTexture.active = null;
	}
}
