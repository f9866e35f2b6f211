/*
 * Renders a camera into an off-screen render texture of the requested size and copies the pixels
 * into a new Texture2D. The camera's target texture, its clear flags and the globally active
 * render texture are restored afterwards.
 */
using UnityEngine;

public class CameraSupplier
{
	/// <summary>
	/// Creates a screenshot with the main camera.
	/// </summary>
	/// <returns>The screenshot.</returns>
	/// <param name="height">Height.</param>
	/// <param name="width">Width.</param>
	public static Texture2D CreateScreenshot(int width, int height, Camera camera = null)
	{
        if(camera == null)
        {
            camera = Camera.main;
        }

        if(camera == null)
        {
            Debug.LogError("No main camera found. No screenshot taken.");

            return null;
        }

        CameraClearFlags oldClearFlags = camera.clearFlags;
		RenderTexture oldTargetTexture = camera.targetTexture;
		RenderTexture oldRT = RenderTexture.active;

		//*** create new texture
		RenderTexture renderTexture = new RenderTexture(width, height, 24);

        //*** activate alpha-channel
        renderTexture.format = RenderTextureFormat.ARGB32;

        camera.targetTexture = renderTexture;

        // The first render clears to the solid background colour, and the second clears only
        // depth, so it draws over the first image.
        camera.clearFlags = CameraClearFlags.SolidColor;
        camera.Render();

        camera.clearFlags = CameraClearFlags.Depth;
		camera.Render();

		RenderTexture.active = renderTexture;

		//*** create new texture
		Texture2D screenshot = new Texture2D(width, height, TextureFormat.ARGB32, false);
		// ReadPixels copies from RenderTexture.active, so the render texture has to be made active
		// before this call.
		screenshot.ReadPixels(new Rect(0, 0, width, height), 0, 0);
		screenshot.Apply();

        RenderTexture.active = oldRT;

        camera.clearFlags = oldClearFlags;
        camera.targetTexture = oldTargetTexture;

        // The temporary render texture is destroyed here, and the caller owns the returned
        // texture.
        Object.DestroyImmediate(renderTexture);

        return screenshot;
	}
}
