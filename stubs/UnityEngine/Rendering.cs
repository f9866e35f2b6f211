// Stand-in for the Unity engine's graphics side. Textures and render textures are pixel buffers
// (rows from the bottom, as in Unity), with Graphics.Blit, ReadPixels and RenderTexture.active doing
// their pixel work and PNG/JPG handed on to StbImageWriteSharp and StbImageSharp. There is no
// renderer: Camera.Render, GUI drawing, materials, shaders, lights and physics keep what is set
// and draw nothing.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine{

	public enum TextureFormat{RGB24 = 3, RGBA32 = 4, ARGB32 = 5}
	public enum RenderTextureFormat{ARGB32 = 0}
	public enum TextureWrapMode{Repeat, Clamp}
	public enum ScaleMode{StretchToFill, ScaleAndCrop, ScaleToFit}
	public enum CameraClearFlags{Skybox = 1, SolidColor = 2, Depth = 3, Nothing = 4}
	public enum LightType{Spot, Directional, Point}
	public enum LightShadows{None, Hard, Soft}

	public class Texture : Object{
		internal int w, h;
		internal Color[] pixels;
		public virtual int width{get{return w;}set{w = value;}}
		public virtual int height{get{return h;}set{h = value;}}
		public TextureWrapMode wrapMode;

		internal Color[] Pixels{get{
			if(pixels == null || pixels.Length != w * h){
				pixels = new Color[w * h];
				}
			return pixels;
			}}
		internal Color Sample(float u, float v){
			Color[] p = Pixels;
			if(w == 0 || h == 0){
				return new Color(0, 0, 0, 0);
				}
			int x = Mathf.Clamp((int)(u * w), 0, w - 1);
			int y = Mathf.Clamp((int)(v * h), 0, h - 1);
			return p[y * w + x];
			}
		}

	public class Texture2D : Texture{
		public TextureFormat format = TextureFormat.RGBA32;
		public Texture2D(int width, int height){
			w = width;
			h = height;
			}
		public Texture2D(int width, int height, TextureFormat format, bool mipmap){
			w = width;
			h = height;
			this.format = format;
			}
		public bool isReadable{get{return true;}}

		/// <summary>
		/// Out-of-range coordinates are always clamped here, whereas Unity clamps or repeats them
		/// according to wrapMode.
		/// </summary>
		public Color GetPixel(int x, int y){
			return Pixels[Mathf.Clamp(y, 0, h - 1) * w + Mathf.Clamp(x, 0, w - 1)];
			}
		public void SetPixel(int x, int y, Color color){
			if(x >= 0 && y >= 0 && x < w && y < h){
				Pixels[y * w + x] = color;
				}
			}
		public Color[] GetPixels(){
			return (Color[])Pixels.Clone();
			}
		public Color[] GetPixels(int x, int y, int blockWidth, int blockHeight){
			Color[] result = new Color[blockWidth * blockHeight];
			for(int j = 0; j < blockHeight; j++){
				Array.Copy(Pixels, (y + j) * w + x, result, j * blockWidth, blockWidth);
				}
			return result;
			}
		/// <summary>
		/// The mip level is ignored and the full-size pixels are returned, because this stub keeps
		/// no mipmaps, whereas Unity returns that level's smaller image.
		/// </summary>
		public Color[] GetPixels(int miplevel){
			return GetPixels();
			}
		public void SetPixels(Color[] colors){
			Array.Copy(colors, Pixels, Math.Min(colors.Length, Pixels.Length));
			}
		public void SetPixels(Color[] colors, int miplevel){
			SetPixels(colors);
			}
		public void SetPixels(int x, int y, int blockWidth, int blockHeight, Color[] colors){
			for(int j = 0; j < blockHeight; j++){
				Array.Copy(colors, j * blockWidth, Pixels, (y + j) * w + x, blockWidth);
				}
			}
		/// <summary>
		/// This does nothing here, whereas Unity uploads the changed pixels to the GPU. The stub's
		/// readers, such as Blit, take the pixel buffer directly.
		/// </summary>
		public void Apply(){
			}
		public void Apply(bool updateMipmaps, bool makeNoLongerReadable){
			}
		public bool Resize(int width, int height){
			w = width;
			h = height;
			pixels = null;
			return true;
			}
		public void ReadPixels(Rect source, int destX, int destY){
			RenderTexture from = RenderTexture.active;
			if(from != null && source.x == 0 && source.y == 0 && (int)source.width == from.w && (int)source.height == from.h && destX == 0 && destY == 0 && w == from.w && h == from.h){
				Array.Copy(from.Pixels, Pixels, pixels.Length);
				return;
				}
			for(int j = 0; j < (int)source.height; j++){
				for(int i = 0; i < (int)source.width; i++){
					int sx = (int)source.x + i, sy = (int)source.y + j;
					Color c = from == null || sx < 0 || sy < 0 || sx >= from.w || sy >= from.h ? Color.black : from.Pixels[sy * from.w + sx];
					SetPixel(destX + i, destY + j, c);
					}
				}
			}

		private byte[] Bytes(int components){
			byte[] data = new byte[w * h * components];
			Color[] p = Pixels;
			for(int y = 0; y < h; y++){
				for(int x = 0; x < w; x++){
					Color32 c = p[(h - 1 - y) * w + x];
					int o = (y * w + x) * components;
					data[o] = c.r;
					data[o + 1] = c.g;
					data[o + 2] = c.b;
					if(components == 4){
						data[o + 3] = c.a;
						}
					}
				}
			return data;
			}
		public byte[] EncodeToPNG(){
			using(MemoryStream stream = new MemoryStream()){
				new StbImageWriteSharp.ImageWriter().WritePng(Bytes(4), w, h, StbImageWriteSharp.ColorComponents.RedGreenBlueAlpha, stream);
				return stream.ToArray();
				}
			}
		public byte[] EncodeToJPG(){
			return EncodeToJPG(75);
			}
		public byte[] EncodeToJPG(int quality){
			using(MemoryStream stream = new MemoryStream()){
				new StbImageWriteSharp.ImageWriter().WriteJpg(Bytes(3), w, h, StbImageWriteSharp.ColorComponents.RedGreenBlue, stream, quality);
				return stream.ToArray();
				}
			}
		public bool LoadImage(byte[] data){
			StbImageSharp.ImageResult image;
			try{
				image = StbImageSharp.ImageResult.FromMemory(data, StbImageSharp.ColorComponents.RedGreenBlueAlpha);
				}
			catch(Exception){
				return false;
				}
			w = image.Width;
			h = image.Height;
			pixels = new Color[w * h];
			for(int y = 0; y < h; y++){
				for(int x = 0; x < w; x++){
					int o = ((h - 1 - y) * w + x) * 4;
					pixels[y * w + x] = new Color32(image.Data[o], image.Data[o + 1], image.Data[o + 2], image.Data[o + 3]);
					}
				}
			return true;
			}
		}

	public class RenderTexture : Texture{
		public static RenderTexture active;
		public RenderTextureFormat format;
		public int depth;
		public RenderTexture(int width, int height, int depth){
			w = width;
			h = height;
			this.depth = depth;
			}
		public RenderTexture(int width, int height, int depth, RenderTextureFormat format){
			w = width;
			h = height;
			this.depth = depth;
			this.format = format;
			}
		public bool Create(){
			return true;
			}
		public void Release(){
			pixels = null;
			}
		}

	public static class Graphics{
		/// <summary>
		/// When sizes differ, each destination pixel takes the nearest source pixel, without the
		/// filtering that Unity's GPU blit applies.
		/// </summary>
		public static void Blit(Texture source, RenderTexture dest){
			Color[] p = dest.Pixels;
			if(source.w == dest.w && source.h == dest.h){
				Array.Copy(source.Pixels, p, p.Length);
				return;
				}
			for(int y = 0; y < dest.h; y++){
				for(int x = 0; x < dest.w; x++){
					p[y * dest.w + x] = source.Sample((x + 0.5f) / dest.w, (y + 0.5f) / dest.h);
					}
				}
			}
		public static void DrawTexture(Rect screenRect, Texture texture){
			}
		}

	public sealed class Sprite : Object{
		public Texture2D texture{get; private set;}
		public Rect rect{get; private set;}
		/// <summary>
		/// The pivot is ignored and the bounds are always centred on the origin at 100 pixels per
		/// unit, whereas Unity shifts them by the sprite's pivot.
		/// </summary>
		public Bounds bounds{get{return new Bounds(Vector3.zero, new Vector3(rect.width / 100f, rect.height / 100f, 0.2f));}}
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot){
			Sprite s = new Sprite();
			s.texture = texture;
			s.rect = rect;
			s.name = texture.name;
			return s;
			}
		}

	public sealed class Shader : Object{
		/// <summary>
		/// Any name gives a new shader here, whereas Unity returns null for a shader it cannot
		/// find.
		/// </summary>
		public static Shader Find(string name){
			Shader s = new Shader();
			s.name = name;
			return s;
			}
		public static void SetGlobalVector(string propertyName, Vector4 vec){
			}
		}

	public class Material : Object{
		public Shader shader;
		public Color color = Color.white;
		public Texture mainTexture;
		public int renderQueue = 2000;
		public Material(Shader shader){
			this.shader = shader;
			}
		public Material(Material source){
			shader = source.shader;
			color = source.color;
			mainTexture = source.mainTexture;
			renderQueue = source.renderQueue;
			}
		internal readonly Dictionary<string, float> floats = new Dictionary<string, float>();
		public void SetFloat(string name, float value){
			floats[name] = value;
			}
		public void SetColor(string name, Color value){
			// Only "_Color" is kept, and any other property name is dropped, whereas Unity stores
			// a colour under any name.
			if(name == "_Color"){
				color = value;
				}
			}
		}

	public sealed class Mesh : Object{
		public bool isReadable{get{return true;}}
		public Vector3[] vertices = new Vector3[0];
		public Color[] colors = new Color[0];
		}

	public class MeshFilter : Component{
		public Mesh sharedMesh;
		public Mesh mesh{get{return sharedMesh;}set{sharedMesh = value;}}
		}

	public class Renderer : Component{
		public bool enabled = true;
		public Material sharedMaterial;
		public Material material{get{return sharedMaterial;}set{sharedMaterial = value;}}
		public Bounds bounds;
		}
	public class MeshRenderer : Renderer{
		}

	public sealed class Camera : Behaviour{
		public float fieldOfView = 60;
		public float farClipPlane = 1000;
		public int cullingMask = -1;
		public CameraClearFlags clearFlags = CameraClearFlags.Skybox;
		public Color backgroundColor = new Color(0.19f, 0.3f, 0.47f, 0);
		public RenderTexture targetTexture;
		public float depth;
		public Rect rect = new Rect(0, 0, 1, 1);

		public static Camera main{get{
			foreach(GameObject go in Engine.AllObjects()){
				Camera c = go.GetComponent<Camera>();
				if(c != null && go.tag == "MainCamera" && c.isActiveAndEnabled){
					return c;
					}
				}
			return null;
			}}
		private float targetWidth{get{return targetTexture != null ? targetTexture.width : Screen.width;}}
		private float targetHeight{get{return targetTexture != null ? targetTexture.height : Screen.height;}}
		public Rect pixelRect{
			get{return new Rect(rect.x * targetWidth, rect.y * targetHeight, rect.width * targetWidth, rect.height * targetHeight);}
			set{rect = new Rect(value.x / targetWidth, value.y / targetHeight, value.width / targetWidth, value.height / targetHeight);}
			}
		public void Render(){
			}
		public Vector3 WorldToScreenPoint(Vector3 position){
			Vector3 v = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			Rect p = pixelRect;
			float t = Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
			float z = v.z == 0 ? 1e-5f : v.z;
			float x = v.x / (z * t * (p.width / p.height));
			float y = v.y / (z * t);
			return new Vector3(p.x + (x + 1) * 0.5f * p.width, p.y + (y + 1) * 0.5f * p.height, v.z);
			}
		public Ray ScreenPointToRay(Vector3 position){
			Rect p = pixelRect;
			float t = Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
			float x = ((position.x - p.x) / p.width * 2 - 1) * t * (p.width / p.height);
			float y = ((position.y - p.y) / p.height * 2 - 1) * t;
			return new Ray(transform.position, transform.rotation * new Vector3(x, y, 1));
			}
		}

	public sealed class Light : Behaviour{
		public LightType type = LightType.Point;
		public Color color = Color.white;
		public float intensity = 1;
		public LightShadows shadows;
		public int cullingMask = -1;
		}

	public sealed class AudioListener : Behaviour{
		}

	public class Animator : Behaviour{
		public float speed = 1;
		public void Play(string stateName, int layer, float normalizedTime){
			}
		public void SetBool(string name, bool value){
			}
		internal float normalizedTime;
		public void ForceStateNormalizedTime(float normalizedTime){
			this.normalizedTime = normalizedTime;
			}
		}

	public struct LayerMask{
		public int value;
		public static implicit operator int(LayerMask mask){
			return mask.value;
			}
		public static implicit operator LayerMask(int intVal){
			LayerMask m;
			m.value = intVal;
			return m;
			}
		}

	public class Collider : Component{
		}

	public struct RaycastHit{
		public Vector3 point;
		public Vector2 textureCoord;
		public Collider collider;
		}

	public static class Physics{
		/// <summary>
		/// With no physics scene, every Raycast overload reports no hit, whereas Unity tests the
		/// ray against colliders.
		/// </summary>
		public static bool Raycast(Ray ray, out RaycastHit hitInfo){
			hitInfo = new RaycastHit();
			return false;
			}
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo){
			hitInfo = new RaycastHit();
			return false;
			}
		public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance){
			return false;
			}
		}

	public static class GUIUtility{
		public static string systemCopyBuffer = "";
		}

	public sealed class GUISkin : Object{
		}

	public static class GUI{
		public static int depth;
		public static void DrawTexture(Rect position, Texture image){
			}
		public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode){
			}
		public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode, bool alphaBlend){
			}
		public static void Box(Rect position, string text){
			}
		}
	}
