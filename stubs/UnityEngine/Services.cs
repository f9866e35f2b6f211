// Stand-in for the Unity engine's services: Debug, Time, Input (fed by the player), Screen,
// Application, PlayerPrefs (a file in the persistent data path), Resources (files copied beside
// the build, prefabs that the player registers) and the attributes and enums the scripts use.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine{

	[AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute{}
	[AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute{}
	[AttributeUsage(AttributeTargets.Class)] public sealed class ExecuteInEditMode : Attribute{}
	[AttributeUsage(AttributeTargets.Class)] public sealed class AddComponentMenu : Attribute{
		public AddComponentMenu(string menuName){}
		}
	[AttributeUsage(AttributeTargets.Method)] public sealed class ContextMenu : Attribute{
		public ContextMenu(string itemName){}
		}
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)] public sealed class RequireComponent : Attribute{
		internal Type m_Type0, m_Type1;
		public RequireComponent(Type requiredComponent){
			m_Type0 = requiredComponent;
			}
		public RequireComponent(Type requiredComponent, Type requiredComponent2){
			m_Type0 = requiredComponent;
			m_Type1 = requiredComponent2;
			}
		}

	public enum RuntimePlatform{OSXEditor, OSXPlayer, WindowsPlayer, OSXWebPlayer, WindowsWebPlayer, WindowsEditor, IPhonePlayer, Android, LinuxPlayer}
	public enum ScreenOrientation{Unknown, Portrait, PortraitUpsideDown, LandscapeLeft, LandscapeRight, AutoRotation, Landscape = LandscapeLeft}
	public enum KeyCode{
		None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
		Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
		A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
		UpArrow = 273, DownArrow, RightArrow, LeftArrow,
		RightShift = 303, LeftShift, RightControl, LeftControl,
		Mouse0 = 323, Mouse1, Mouse2
		}

	public static class Debug{
		public static void Log(object message){
			Console.WriteLine(message);
			}
		public static void LogWarning(object message){
			Console.WriteLine("warning: " + message);
			}
		public static void LogError(object message){
			Console.WriteLine("error: " + message);
			}
		public static void LogException(Exception exception){
			Console.WriteLine("exception: " + exception);
			}
		}

	public static class Time{
		private static float scale = 1;
		public static float time{get; private set;}
		public static float deltaTime{get; private set;}
		public static float unscaledTime{get; private set;}
		public static float unscaledDeltaTime{get; private set;}
		/// <summary>
		/// Only moves forward once a frame, in Time.Advance, so it stays the same within a frame.
		/// In Unity it is read from the real clock at each call.
		/// </summary>
		public static float realtimeSinceStartup{get{return unscaledTime;}}
		public static int frameCount{get; private set;}
		public static float timeScale{get{return scale;}set{scale = value;}}
		internal static void Advance(){
			frameCount++;
			unscaledDeltaTime = Engine.frameTime;
			unscaledTime += unscaledDeltaTime;
			deltaTime = Engine.frameTime * scale;
			time += deltaTime;
			}
		}

	public static class Screen{
		internal static int widthValue = 1080, heightValue = 1920;
		public static int width{get{return widthValue;}}
		public static int height{get{return heightValue;}}
		/// <summary>
		/// Fixed at 96 in this stub. Unity reports the display's own density, or 0 where that is
		/// unknown.
		/// </summary>
		public static float dpi{get{return 96;}}
		public static ScreenOrientation orientation{
			get{return widthValue > heightValue ? ScreenOrientation.Landscape : ScreenOrientation.Portrait;}
			set{
				if(value != orientation && (value == ScreenOrientation.Landscape || value == ScreenOrientation.Portrait)){
					int w = widthValue;
					widthValue = heightValue;
					heightValue = w;
					}
				}
			}
		}

	public struct Touch{
		public Vector2 position;
		}

	public static class Input{
		private static readonly HashSet<string> held = new HashSet<string>();
		private static readonly HashSet<string> down = new HashSet<string>();
		private static readonly HashSet<string> up = new HashSet<string>();
		private static float scroll;
		private static Vector3 lastMouse;
		public static Vector3 mousePosition{get; internal set;}
		public static string inputString{get; private set;} = "";
		public static int touchCount{get{return 0;}}
		public static Touch[] touches{get{return new Touch[0];}}
		public static bool anyKey{get{return held.Count > 0;}}

		private static string Name(KeyCode key){
			if(key >= KeyCode.Alpha0 && key <= KeyCode.Alpha9){
				return ((int)key - (int)KeyCode.Alpha0).ToString();
				}
			if(key >= KeyCode.Mouse0 && key <= KeyCode.Mouse2){
				return "mouse " + ((int)key - (int)KeyCode.Mouse0);
				}
			string n = key.ToString();
			return n.Length == 1 ? n.ToLowerInvariant() : n.Replace("Arrow", "").ToLowerInvariant();
			}
		internal static bool ToKey(string text, out string name){
			if(text.Length == 1){
				name = text.ToLowerInvariant();
				return true;
				}
			name = Enum.TryParse(text, true, out KeyCode k) ? Name(k) : null;
			return name != null;
			}
		/// <summary>
		/// In this stub, GetKey, GetKeyDown and GetKeyUp return false for a name that no key
		/// produces. Unity throws an ArgumentException for an unknown key name.
		/// </summary>
		public static bool GetKey(string name){
			return held.Contains(name);
			}
		public static bool GetKey(KeyCode key){
			return held.Contains(Name(key));
			}
		public static bool GetKeyDown(string name){
			return down.Contains(name);
			}
		public static bool GetKeyDown(KeyCode key){
			return down.Contains(Name(key));
			}
		public static bool GetKeyUp(string name){
			return up.Contains(name);
			}
		public static bool GetKeyUp(KeyCode key){
			return up.Contains(Name(key));
			}
		public static bool GetMouseButton(int button){
			return held.Contains("mouse " + button);
			}
		public static bool GetMouseButtonDown(int button){
			return down.Contains("mouse " + button);
			}
		public static bool GetMouseButtonUp(int button){
			return up.Contains("mouse " + button);
			}
		public static Touch GetTouch(int index){
			return touches[index];
			}
		public static float GetAxisRaw(string axisName){
			switch(axisName){
				case "Mouse ScrollWheel":
					return scroll;
				case "Mouse X":
					return (mousePosition.x - lastMouse.x) * 0.1f;
				case "Mouse Y":
					return (mousePosition.y - lastMouse.y) * 0.1f;
				case "Horizontal":
					return (held.Contains("right") || held.Contains("d") ? 1 : 0) - (held.Contains("left") || held.Contains("a") ? 1 : 0);
				case "Vertical":
					return (held.Contains("up") || held.Contains("w") ? 1 : 0) - (held.Contains("down") || held.Contains("s") ? 1 : 0);
				}
			// An axis name not listed above gives 0 in this stub. Unity throws for an axis that is
			// not set up in the input manager.
			return 0;
			}
		/// <summary>
		/// Gives the raw value with no smoothing. Unity's GetAxis eases toward the raw value over
		/// several frames.
		/// </summary>
		public static float GetAxis(string axisName){
			return GetAxisRaw(axisName);
			}

		internal static void Press(string name, bool pressed){
			if(pressed && held.Add(name)){
				down.Add(name);
				if(name.Length == 1){
					inputString += name;
					}
				}
			else if(!pressed && held.Remove(name)){
				up.Add(name);
				}
			}
		internal static void Scroll(float delta){
			scroll = delta;
			}
		internal static void EndFrame(){
			down.Clear();
			up.Clear();
			scroll = 0;
			inputString = "";
			lastMouse = mousePosition;
			}
		}

	public sealed class AsyncOperation : YieldInstruction{
		internal bool isDoneValue;
		public bool isDone{get{return isDoneValue;}}
		public float progress{get{return isDoneValue ? 1 : 0.9f;}}
		internal override bool keepWaiting{get{return !isDoneValue;}}
		}

	public static class Application{
		internal static string loadedLevelNameValue = "";
		public static string loadedLevelName{get{return loadedLevelNameValue;}}
		/// <summary>
		/// These are fixed values in this stub. Unity reports the platform it runs on and whether
		/// it is running inside the editor.
		/// </summary>
		public static RuntimePlatform platform{get{return RuntimePlatform.LinuxPlayer;}}
		public static bool isPlaying{get{return true;}}
		public static bool isEditor{get{return false;}}
		public static string persistentDataPath{get{
			string path = Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH");
			if(string.IsNullOrEmpty(path)){
				path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".local", "share", "MyBloodPressure");
				}
			Directory.CreateDirectory(path);
			return path;
			}}
		/// <summary>
		/// Only logs the address in this stub. Unity hands the address to the system to open.
		/// </summary>
		public static void OpenURL(string url){
			Debug.Log("OpenURL: " + url);
			}
		public static void Quit(){
			Engine.quit?.Invoke();
			}
		public static void LoadLevel(string name){
			Engine.pendingLevel = name;
			}
		public static AsyncOperation LoadLevelAsync(string name){
			Engine.pendingLevel = name;
			Engine.pendingOperation = new AsyncOperation();
			return Engine.pendingOperation;
			}
		}

	public static class PlayerPrefs{
		private static string loadedFrom;
		private static readonly Dictionary<string, string> values = new Dictionary<string, string>();

		private static string File{get{return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt");}}
		private static Dictionary<string, string> Values{get{
			string file = File;
			if(loadedFrom != file){
				loadedFrom = file;
				values.Clear();
				if(System.IO.File.Exists(file)){
					foreach(string line in System.IO.File.ReadAllLines(file)){
						int tab = line.IndexOf('\t');
						if(tab > 0){
							values[Uri.UnescapeDataString(line.Substring(0, tab))] = Uri.UnescapeDataString(line.Substring(tab + 1));
							}
						}
					}
				}
			return values;
			}}
		private static void Set(string key, string value){
			Values[key] = value;
			System.IO.File.WriteAllLines(File, values.Select(p => Uri.EscapeDataString(p.Key) + "\t" + Uri.EscapeDataString(p.Value)));
			}
		private static string Get(string key){
			return Values.TryGetValue(key, out string value) ? value : null;
			}
		public static void SetString(string key, string value){
			Set(key, value);
			}
		public static void SetInt(string key, int value){
			Set(key, value.ToString(CultureInfo.InvariantCulture));
			}
		public static void SetFloat(string key, float value){
			Set(key, value.ToString("R", CultureInfo.InvariantCulture));
			}
		public static string GetString(string key, string defaultValue = ""){
			return Get(key) ?? defaultValue;
			}
		public static int GetInt(string key, int defaultValue = 0){
			return int.TryParse(Get(key), NumberStyles.Integer, CultureInfo.InvariantCulture, out int v) ? v : defaultValue;
			}
		public static float GetFloat(string key, float defaultValue = 0){
			return float.TryParse(Get(key), NumberStyles.Float, CultureInfo.InvariantCulture, out float v) ? v : defaultValue;
			}
		public static bool HasKey(string key){
			return Values.ContainsKey(key);
			}
		public static void DeleteKey(string key){
			if(Values.Remove(key)){
				Set(key, "");
				values.Remove(key);
				System.IO.File.WriteAllLines(File, values.Select(p => Uri.EscapeDataString(p.Key) + "\t" + Uri.EscapeDataString(p.Value)));
				}
			}
		public static void DeleteAll(){
			Values.Clear();
			System.IO.File.WriteAllText(File, "");
			}
		/// <summary>
		/// Empty in this stub because every Set already rewrites the file. Unity writes preferences
		/// to disk on Save or when the application quits.
		/// </summary>
		public static void Save(){
			}
		}

	public class TextAsset : Object{
		public string text{get; internal set;}
		}

	public static class Resources{
		internal static string Folder{get{return Path.Combine(AppContext.BaseDirectory, "Resources");}}

		private static string FindFile(string path, string[] extensions){
			foreach(string ext in extensions){
				string file = Path.Combine(Folder, path + ext);
				if(File.Exists(file)){
					return file;
					}
				}
			return null;
			}
		private static readonly string[] images = {".png", ".jpg", ".jpeg"};
		private static readonly string[] texts = {".xml", ".txt", ".bytes", ".json"};

		public static Object Load(string path, Type systemTypeInstance){
			if(typeof(GameObject).IsAssignableFrom(systemTypeInstance) || systemTypeInstance == typeof(Object)){
				if(Engine.prefabs.TryGetValue(path, out GameObject prefab)){
					return prefab;
					}
				}
			if(systemTypeInstance == typeof(Texture2D) || systemTypeInstance == typeof(Texture) || systemTypeInstance == typeof(Sprite) || systemTypeInstance == typeof(Object)){
				string file = FindFile(path, images);
				if(file != null){
					Texture2D texture = new Texture2D(2, 2);
					texture.LoadImage(File.ReadAllBytes(file));
					texture.name = Path.GetFileNameWithoutExtension(file);
					if(systemTypeInstance == typeof(Sprite)){
						return Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
						}
					return texture;
					}
				}
			if(systemTypeInstance == typeof(TextAsset) || systemTypeInstance == typeof(Object)){
				string file = FindFile(path, texts);
				if(file != null){
					TextAsset asset = new TextAsset();
					asset.text = File.ReadAllText(file);
					asset.name = Path.GetFileNameWithoutExtension(file);
					return asset;
					}
				}
			return null;
			}
		public static Object Load(string path){
			return Load(path, typeof(Object));
			}
		public static T Load<T>(string path) where T : Object{
			return Load(path, typeof(T)) as T;
			}
		public static T[] LoadAll<T>(string path) where T : Object{
			string dir = Path.Combine(Folder, path);
			if(!Directory.Exists(dir)){
				return new T[0];
				}
			return Directory.GetFiles(dir).OrderBy(f => f, StringComparer.Ordinal)
				.Select(f => Load(Path.Combine(path, Path.GetFileNameWithoutExtension(f)), typeof(T)) as T)
				.Where(o => o != null).ToArray();
			}
		/// <summary>
		/// Does nothing in this stub. Unity frees the asset's memory.
		/// </summary>
		public static void UnloadAsset(Object assetToUnload){
			}
		/// <summary>
		/// Returns an operation that is already done. Unity's operation finishes only after it has
		/// freed the unused assets.
		/// </summary>
		public static AsyncOperation UnloadUnusedAssets(){
			AsyncOperation done = new AsyncOperation();
			done.isDoneValue = true;
			return done;
			}
		}
	}
