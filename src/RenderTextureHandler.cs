using UnityEngine;

/// <summary>
/// Holds the render texture that the blood pressure chart is drawn into: square, diagramTextureSize
/// pixels wide (BloodPressurePainter sets the size in its Awake). ClearTexture makes it on first use
/// and clears it to transparent.
/// </summary>
public static class RenderTextureHandler
{
	public static int diagramTextureSize;
	public static RenderTexture rt;

	private static Texture2D clearTexture;

	public static void ClearTexture()
	{
		if (rt == null)
		{
			rt = new RenderTexture(diagramTextureSize, diagramTextureSize, 0, RenderTextureFormat.ARGB32);
		}
		if (clearTexture == null)
		{
			clearTexture = new Texture2D(1, 1, TextureFormat.ARGB32, false);
			clearTexture.SetPixel(0, 0, Color.clear);
			clearTexture.Apply();
		}
		// no GL: the texture is cleared by drawing a clear texture over all of it
		Graphics.Blit(clearTexture, rt);
	}
}
