/*
 * Makes new textures from existing ones. AddBorder frames the pixels in a solid color, and
 * CropEmptySpace cuts a texture to the bounding box of pixels whose alpha reaches a threshold,
 * optionally measured on a mask. Both read pixels with GetPixels, so the sources must be readable.
 * Only AddBorder destroys its input, and only when asked.
 */
using UnityEngine;

public class TextureSupplier
{
	/// <summary>
	/// The result is 2 * borderSize larger on each axis. The source is copied into the middle, then
	/// borderSize rows at the bottom and top and borderSize columns at the left and right are
	/// painted. A 4x4 texture with borderSize 2 becomes 8x8, with the source at (2,2)-(5,5). Null
	/// input returns null.
	/// </summary>
	public static Texture2D AddBorder(Texture2D texture, int borderSize, Color borderColor, bool destroyOldTexture = true)
	{
		if (texture != null)
		{
			Color[] referencedCanvasPixels = texture.GetPixels();

			Color[] referencedCanvasHorizontalBorder = new Color[texture.width + (borderSize * 2)];
			Color[] referencedCanvasVerticalBorder = new Color[texture.height + (borderSize * 2)];
			
			for (int i = 0; i < referencedCanvasHorizontalBorder.Length; i++)
			{
				referencedCanvasHorizontalBorder[i] = borderColor;
			}
			for (int i = 0; i < referencedCanvasVerticalBorder.Length; i++)
			{
				referencedCanvasVerticalBorder[i] = borderColor;
			}
			
			Texture2D bordered = new Texture2D(texture.width + (borderSize * 2), texture.height + (borderSize * 2));
			
			bordered.SetPixels(borderSize, borderSize, texture.width, texture.height, referencedCanvasPixels);
			
			for (int i = 0; i < borderSize; i++)
			{
				bordered.SetPixels(0, i, referencedCanvasHorizontalBorder.Length, 1, referencedCanvasHorizontalBorder);
				bordered.SetPixels(0, bordered.height - 1 - i, referencedCanvasHorizontalBorder.Length, 1, referencedCanvasHorizontalBorder);
				bordered.SetPixels(i, 0, 1, referencedCanvasVerticalBorder.Length, referencedCanvasVerticalBorder);
				bordered.SetPixels(bordered.width - 1 - i, 0, 1, referencedCanvasVerticalBorder.Length, referencedCanvasVerticalBorder);
			}
			bordered.Apply();
			
			if (destroyOldTexture)
			{
				MonoBehaviour.DestroyImmediate(texture);
			}
			return bordered;
		}
		return null;
	}

	public static Texture2D CropEmptySpace(Texture2D texture, float alphaThreshold = 0.1f)
	{
		return CropEmptySpace(texture, texture, alphaThreshold);
	}
	/// <summary>
	/// The mask is indexed with the texture's width, so it needs the same dimensions. The bounds
	/// come from the mask, but the copied colors come from texture.
	/// </summary>
	public static Texture2D CropEmptySpace(Texture2D texture, Texture2D maskTexture, float alphaThreshold = 0.1f)
	{
		if (texture == null)
		{
			Debug.LogError("Input texture was null. Returning null");
			return null;
		}
		if (maskTexture == null)
		{
			maskTexture = texture;
		}
		Texture2D returnTexture;
		
		int width = texture.width;
		int height = texture.height;
		
		// min starts at the far corner and max at the origin. If no pixel qualifies, max stays
		// below min and the check below returns null.
		Vector2 minCoordWithAlpha = new Vector2(width, height);
		Vector2 maxCoordWithAlpha = new Vector2(0, 0);
		
		Color[] pixels = maskTexture.GetPixels();
		
		for(int y = 0; y < height; y++)
		{
			for(int x = 0; x < width; x++)
			{
				if(pixels[y * width + x].a >= alphaThreshold)
				{
					if(minCoordWithAlpha.x > x)
					{
						minCoordWithAlpha.x = x;
					}
					if(minCoordWithAlpha.y > y)
					{
						minCoordWithAlpha.y = y;
					}
					
					if(maxCoordWithAlpha.x < x)
					{
						maxCoordWithAlpha.x = x;
					}
					if(maxCoordWithAlpha.y < y)
					{
						maxCoordWithAlpha.y = y;
					}
				}
			}
		}
		if (maskTexture != texture)
		{
			pixels = texture.GetPixels();
		}
		
		if(maxCoordWithAlpha.x - minCoordWithAlpha.x < 0 ||
		   maxCoordWithAlpha.y - minCoordWithAlpha.y < 0)
		{
			Debug.LogError("Texture seems to have no pixels with alpha >= the specified threshold. Returning null");
			return null;
		}
		
		// The bounds are inclusive, hence the + 1: pixels spanning x 2..5 and y 1..3 give a 4x3
		// result.
		returnTexture = new Texture2D((int)(maxCoordWithAlpha.x - minCoordWithAlpha.x) + 1, (int)(maxCoordWithAlpha.y - minCoordWithAlpha.y) + 1,TextureFormat.ARGB32, false);
		
		Color[] croppingPixels = returnTexture.GetPixels();
		
		for(int y = 0; y < returnTexture.height; y++)
		{
			for(int x = 0; x < returnTexture.width; x++)
			{
				// With min (2,1) and a source width of 10, destination (0,0) reads source index 1
				// * 10 + 2 = 12.
				croppingPixels[(y) * returnTexture.width + x] = pixels[(int)(((y + minCoordWithAlpha.y) * width) + x + minCoordWithAlpha.x)];
			}
		}
		
		returnTexture.SetPixels(croppingPixels);
		returnTexture.Apply();
		
		return returnTexture;
	}
}
