using UnityEngine;
using System;

/// <summary>
/// Draws antialiased line segments into a render texture: the target texture of the camera on the
/// same object if it has one, else the chart's RenderTextureHandler.rt. Coordinates run from -100 to
/// 100 across the texture (x left to right, y bottom to top) and the thickness is in the same units;
/// edgePixels is the width in pixels of the soft edge where the line fades out.
/// BeginDrawLine reads the texture, DrawLine draws into the read pixels, EndDrawLine writes them back.
/// </summary>
public class AntialiasedLines : MonoBehaviour
{
	private float thickness = 2f;
	private int edgePixels = 1;

	private RenderTexture target;
	private Texture2D buffer;
	private Color[] pixels;
	private int width;
	private int height;
	private bool erase;

	public void SetDrawlineProperties(float thickness, int edgePixels)
	{
		this.thickness = thickness;
		this.edgePixels = edgePixels;
	}

	public void BeginDrawLine()
	{
		Camera cam = GetComponent<Camera>();
		target = cam != null && cam.targetTexture != null ? cam.targetTexture : RenderTextureHandler.rt;
		width = target.width;
		height = target.height;

		if (buffer == null || buffer.width != width || buffer.height != height)
		{
			buffer = new Texture2D(width, height, TextureFormat.ARGB32, false);
		}

		RenderTexture oldActive = RenderTexture.active;
		RenderTexture.active = target;
		buffer.ReadPixels(new Rect(0, 0, width, height), 0, 0);
		RenderTexture.active = oldActive;

		pixels = buffer.GetPixels();
		//mit dem Radiergummi-Material des Renderers (HPDrawing.setRubber) wird die Linie ausradiert
		Renderer rend = GetComponent<Renderer>();
		erase = rend != null && rend.material != null && rend.material.shader.name == "Unlit/Rubber";
	}

	/// <summary>
	/// Segment from (x1, y1) to (x2, y2), its colour going from color1 to color2 along it, with round ends
	/// </summary>
	public void DrawLine(float x1, float y1, float x2, float y2, Color color1, Color color2)
	{
		//-100..100 -> 0..width-1 / 0..height-1
		float scaleX = (width - 1) / 200f;
		float scaleY = (height - 1) / 200f;
		float ax = (x1 + 100f) * scaleX;
		float ay = (y1 + 100f) * scaleY;
		float bx = (x2 + 100f) * scaleX;
		float by = (y2 + 100f) * scaleY;

		float edge = Math.Max(edgePixels, 1);
		float radius = thickness * 0.5f * scaleX;
		float outer = radius + edge * 0.5f;			//ab hier ist die Linie ganz transparent

		int minX = Math.Max(0, (int)Math.Floor(Math.Min(ax, bx) - outer));
		int maxX = Math.Min(width - 1, (int)Math.Ceiling(Math.Max(ax, bx) + outer));
		int minY = Math.Max(0, (int)Math.Floor(Math.Min(ay, by) - outer));
		int maxY = Math.Min(height - 1, (int)Math.Ceiling(Math.Max(ay, by) + outer));

		float dx = bx - ax;
		float dy = by - ay;
		float lengthSqr = dx * dx + dy * dy;

		for (int y = minY; y <= maxY; y++)
		{
			for (int x = minX; x <= maxX; x++)
			{
				//nächster Punkt auf der Strecke
				float t = lengthSqr > 0f ? Mathf.Clamp01(((x - ax) * dx + (y - ay) * dy) / lengthSqr) : 0f;
				float px = x - (ax + t * dx);
				float py = y - (ay + t * dy);
				float distance = Mathf.Sqrt(px * px + py * py);

				float coverage = Mathf.Clamp01((outer - distance) / edge);
				if (coverage <= 0f)
					continue;

				Color src = Color.Lerp(color1, color2, t);
				float srcAlpha = src.a * coverage;
				int i = y * width + x;
				Color dst = pixels[i];
				if (erase)
				{
					pixels[i].a = dst.a * (1f - srcAlpha);
					continue;
				}

				//src über dst legen (nicht vormultipliziertes Alpha)
				float outAlpha = srcAlpha + dst.a * (1f - srcAlpha);
				if (outAlpha <= 0f)
					continue;
				float dstWeight = dst.a * (1f - srcAlpha);
				pixels[i] = new Color(
					(src.r * srcAlpha + dst.r * dstWeight) / outAlpha,
					(src.g * srcAlpha + dst.g * dstWeight) / outAlpha,
					(src.b * srcAlpha + dst.b * dstWeight) / outAlpha,
					outAlpha);
			}
		}
	}

	public void EndDrawLine()
	{
		buffer.SetPixels(pixels);
		buffer.Apply();
		Graphics.Blit(buffer, target);
	}
}
