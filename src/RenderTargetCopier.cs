/*
 * Copies textures into render targets, as the painting scripts need them: clearing, plain copies
 * scaled to the target, alpha blending over the target, masking by another texture's alpha, the
 * dark lines (outline) of a template and single pixels. Every source is first scaled to the size
 * of the target; a missing source or target leaves the target as it is.
 */
using UnityEngine;

public static class RenderTargetCopier {

	public static void ClearRenderTarget(RenderTexture target, Color color) {
		if (target == null) {
			return;
		}
		Color[] colors = new Color[target.width * target.height];
		for (int i = 0; i < colors.Length; i++) {
			colors[i] = color;
		}
		Write(colors, target);
	}

	public static void CopyTexturesNoBlending(Texture source, RenderTexture target) {
		if (source == null || target == null) {
			return;
		}
		Graphics.Blit(source, target);
	}

	public static void CopyTexturesAlphaBlending(Texture source, RenderTexture target) {
		if (source == null || target == null) {
			return;
		}
		Color[] src = ReadScaled(source, target.width, target.height);
		Color[] dst = Read(target);
		for (int i = 0; i < dst.Length; i++) {
			dst[i] = Over(src[i], dst[i]);
		}
		Write(dst, target);
	}

	public static void CopyTexturesAlphaMask(Texture source, RenderTexture target, Texture mask) {
		if (source == null || target == null || mask == null) {
			return;
		}
		Color[] src = ReadScaled(source, target.width, target.height);
		Color[] m = ReadScaled(mask, target.width, target.height);
		for (int i = 0; i < src.Length; i++) {
			src[i].a *= m[i].a;
		}
		Write(src, target);
	}

	// the outline: dark, opaque pixels of the source become black lines, everything else transparent
	public static void CopyTexturesOutline(Texture source, RenderTexture target) {
		if (source == null || target == null) {
			return;
		}
		Color[] src = ReadScaled(source, target.width, target.height);
		for (int i = 0; i < src.Length; i++) {
			Color c = src[i];
			if (c.a >= 0.5f && (c.r + c.g + c.b) / 3.0f < 0.5f) {
				src[i] = new Color(0.0f, 0.0f, 0.0f, c.a);
			} else {
				src[i] = new Color(0.0f, 0.0f, 0.0f, 0.0f);
			}
		}
		Write(src, target);
	}

	// fills the target with the source's pixel at (u, v), both 0..1 from the bottom left
	public static void CopyTexturesOnePixel(RenderTexture source, RenderTexture target, float u, float v) {
		if (source == null || target == null) {
			return;
		}
		int x = Mathf.Clamp((int)(u * source.width), 0, source.width - 1);
		int y = Mathf.Clamp((int)(v * source.height), 0, source.height - 1);
		Color c = Read(source)[y * source.width + x];
		ClearRenderTarget(target, c);
	}

	// src over dst, colours not premultiplied
	static Color Over(Color src, Color dst) {
		float outAlpha = src.a + dst.a * (1.0f - src.a);
		if (outAlpha <= 0.0f) {
			return dst;
		}
		float dstWeight = dst.a * (1.0f - src.a);
		return new Color(
			(src.r * src.a + dst.r * dstWeight) / outAlpha,
			(src.g * src.a + dst.g * dstWeight) / outAlpha,
			(src.b * src.a + dst.b * dstWeight) / outAlpha,
			outAlpha);
	}

	static Color[] ReadScaled(Texture source, int width, int height) {
		RenderTexture scaled = new RenderTexture(width, height, 0, RenderTextureFormat.ARGB32);
		Graphics.Blit(source, scaled);
		return Read(scaled);
	}

	static Color[] Read(RenderTexture source) {
		RenderTexture oldActive = RenderTexture.active;
		RenderTexture.active = source;
		Texture2D buffer = new Texture2D(source.width, source.height, TextureFormat.ARGB32, false);
		buffer.ReadPixels(new Rect(0, 0, source.width, source.height), 0, 0);
		RenderTexture.active = oldActive;
		return buffer.GetPixels();
	}

	static void Write(Color[] colors, RenderTexture target) {
		Texture2D buffer = new Texture2D(target.width, target.height, TextureFormat.ARGB32, false);
		buffer.SetPixels(colors);
		buffer.Apply();
		Graphics.Blit(buffer, target);
	}
}
