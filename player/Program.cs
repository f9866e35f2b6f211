// The start: does the host's part for the app's scripts. It registers the app's scenes and
// prefabs (Scenes.cs), loads the app's scene, runs frames at 30 per second of game time and reads
// the commands of README.md from standard input or from a script file.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Runs the app without a host and drives it from a command script. Main reads the arguments
/// ("--screen WxH" sets the screen size, and any other argument is a script file to read instead of
/// standard input), calls Start, and then passes each input line to Run. Run echoes the line,
/// dispatches it in Command, and prints any exception as an "error:" line so that the script keeps
/// going. Commands find objects by slash paths from the scene roots and reach components, fields
/// and methods through reflection; Frames advances the engine. The quitting flag is shared: the
/// quit command and Engine.quit set it, and both the read loop and Frames check it.
/// </summary>
public static class Program{

	/// <summary>
	/// Set by the quit command or through Engine.quit, and cleared again by Start; while it is
	/// true, Main reads no more lines and Frames runs no more frames.
	/// </summary>
	private static bool quitting;

	public static int Main(string[] args){
		TextReader input = Console.In;
		for(int i = 0; i < args.Length; i++){
			if(args[i] == "--screen" && i + 1 < args.Length){
				// For example, "--screen 800x600" sets the width to 800 and the height to 600.
				string[] size = args[++i].Split('x');
				Screen.widthValue = int.Parse(size[0]);
				Screen.heightValue = int.Parse(size[1]);
				}
			else{
				// Each such argument replaces the reader, so the last script named is the one that
				// is read.
				input = new StreamReader(args[i]);
				}
			}
		// This runs after the arguments are read, so anything built from Screen's size during
		// loading sees the size given here.
		Start();
		string line;
		while(!quitting && (line = input.ReadLine()) != null){
			Run(line);
			}
		return 0;
		}

	/// <summary>Registers the scenes and prefabs and loads the app's scene, as the host does at start.</summary>
	public static void Start(){
		// Cleared here so that a later call to Start runs frames and reads commands again.
		quitting = false;
		// The engine's quit request sets the same flag as the quit command.
		Engine.quit = () => quitting = true;
		Scenes.Register();
		Engine.LoadScene(Scenes.appScene);
		}

	public static bool Quitting{get{return quitting;}}

	/// <summary>Runs one command line; what it did goes to standard output.</summary>
	public static void Run(string line){
		line = line.Trim();
		// Blank lines and lines starting with # are skipped without being echoed.
		if(line.Length == 0 || line.StartsWith("#")){
			return;
			}
		Console.WriteLine("> " + line);
		try{
			Command(line);
			}
		catch(TargetInvocationException e){
			Console.WriteLine("error: " + e.InnerException.Message);
			}
		catch(Exception e){
			Console.WriteLine("error: " + e.Message);
			}
		}

	private static void Command(string line){
		string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		// Everything after the first space, with inner spaces kept; for example, "click
		// UserMenu/userPanel/close" gives "UserMenu/userPanel/close".
		string rest = words.Length > 1 ? line.Substring(line.IndexOf(' ') + 1).Trim() : "";
		switch(words[0]){
			case "frames":
				Frames(int.Parse(words[1]));
				break;
			case "click":
				Click(Find(rest));
				break;
			case "type":{
				InputField field = Get<InputField>(Find(words[1]));
				string typed = "";
				// Only the text after the path is typed, and with no text the field ends up empty.
				foreach(char c in words.Length > 2 ? rest.Substring(words[1].Length).Trim() : ""){
					// Each character goes through the field's validator with the text typed so
					// far, as live typing would; a '\0' result drops it, so a digits-only
					// validator turns "1a2" into "12".
					char added = field.onValidateInput == null ? c : field.onValidateInput(typed, typed.Length, c);
					typed += added == '\0' ? "" : added.ToString();
					}
				field.text = typed;
				field.onEndEdit.Invoke(field.text);
				Console.WriteLine(Path(field.transform) + " = " + field.text);
				break;
				}
			case "slide":{
				GameObject go = Find(words[1]);
				float value = float.Parse(words[2], CultureInfo.InvariantCulture);
				// A Scrollbar takes the value first; otherwise the object must have a Slider.
				Scrollbar bar = go.GetComponent<Scrollbar>();
				if(bar != null){
					bar.value = value;
					}
				else{
					Get<Slider>(go).value = value;
					}
				Console.WriteLine(Path(go.transform) + " = " + value.ToString(CultureInfo.InvariantCulture));
				break;
				}
			case "key":
				if(!Input.ToKey(words[1], out string key)){
					throw new ArgumentException("unknown key " + words[1]);
					}
				// The key is held for exactly one frame and then released.
				Input.Press(key, true);
				Frames(1);
				Input.Press(key, false);
				break;
			case "mouse":
				Input.mousePosition = new Vector3(float.Parse(words[1], CultureInfo.InvariantCulture), float.Parse(words[2], CultureInfo.InvariantCulture), 0);
				if(words.Length > 3){
					// "mouse X Y down" presses mouse button 0 (or the fifth word's button), and
					// any other third word releases it; one frame then runs so the scripts see the
					// change.
					Input.Press("mouse " + (words.Length > 4 ? words[4] : "0"), words[3] == "down");
					}
				Frames(1);
				break;
			case "scroll":
				Input.Scroll(float.Parse(words[1], CultureInfo.InvariantCulture));
				Frames(1);
				break;
			case "add":{
				// Creates any missing objects along the path before the component is added.
				GameObject go = Find(words[1], true);
				Console.WriteLine("added " + go.AddComponent(Type(words[2])).GetType().Name + " to " + Path(go.transform));
				break;
				}
			case "set":{
				Component c = Get(Find(words[1]), words[2]);
				string text = string.Join(" ", words.Skip(4));
				// Fields are tried first, private ones included; only then a public property. The
				// value is every word from the fifth on, joined by single spaces.
				FieldInfo f = c.GetType().GetField(words[3], BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
				if(f != null){
					f.SetValue(c, Parse(text, f.FieldType));
					}
				else{
					PropertyInfo p = c.GetType().GetProperty(words[3]) ?? throw new ArgumentException("no field " + words[3] + " in " + words[2]);
					p.SetValue(c, Parse(text, p.PropertyType));
					}
				Console.WriteLine(words[2] + "." + words[3] + " = " + text);
				break;
				}
			case "call":
				Call(words);
				break;
			case "show":
				// With no path, every root is listed.
				foreach(Transform t in words.Length > 1 ? new[]{Find(rest).transform} : Engine.roots.Select(r => r.transform).ToArray()){
					Show(t);
					}
				break;
			case "shot":
				Shot(Find(words[1]), rest.Substring(words[1].Length).Trim());
				break;
			case "pick":
				Pick(rest);
				break;
			case "quit":
				quitting = true;
				break;
			default:
				throw new ArgumentException("unknown command " + words[0]);
			}
		}

	public static void Frames(int n){
		// Stops early if a frame asks to quit.
		for(int i = 0; i < n && !quitting; i++){
			Engine.Frame();
			}
		}

	// ---- objects ----

	/// <summary>The object at PATH: the first name is a root of the scene, the rest as Transform.Find takes it.</summary>
	private static GameObject TryFind(string path){
		try{
			return Find(path);
			}
		catch(ArgumentException){
			return null;
			}
		}

	public static GameObject Find(string path, bool make = false){
		string[] parts = path.Split('/');
		Transform t = Child(Engine.roots.Select(r => r.transform), parts[0]);
		// With make, missing names are created; a missing first name becomes a new root.
		if(t == null && make){
			t = new GameObject(parts[0]).transform;
			}
		if(t == null){
			throw new ArgumentException("no object " + path);
			}
		for(int i = 1; i < parts.Length; i++){
			Transform next = Child(t.Cast<Transform>(), parts[i]);
			if(next == null && make){
				next = new GameObject(parts[i]).transform;
				next.SetParent(t, false);
				}
			t = next ?? throw new ArgumentException("no object " + path);
			}
		return t.gameObject;
		}

	/// <summary>The object of that name among the given siblings; NAME#N is the N-th active one, in the order show lists them.</summary>
	private static Transform Child(IEnumerable<Transform> siblings, string name){
		int mark = name.LastIndexOf('#');
		// A name with no # or no number after it is matched as a whole, and the first such sibling
		// is returned.
		if(mark < 0 || !int.TryParse(name.Substring(mark + 1), out int n)){
			return siblings.FirstOrDefault(s => s.name == name);
			}
		// For example, "userPrefab#2" is the second active sibling named userPrefab; #0 or a count
		// beyond the list gives null, which Find reports as no object.
		return siblings.Where(s => s.name == name.Substring(0, mark) && s.gameObject.activeSelf).ElementAtOrDefault(n - 1);
		}

	private static T Get<T>(GameObject go) where T : Component{
		return go.GetComponent<T>() ?? throw new ArgumentException(go.name + " has no " + typeof(T).Name);
		}

	private static Component Get(GameObject go, string component){
		return go.GetComponent(Type(component)) ?? throw new ArgumentException(go.name + " has no " + component);
		}

	private static Type Type(string name){
		// The assembly holding CoreBase is searched before the one holding GameObject, and the
		// first type matching the short or full name is used.
		foreach(Assembly a in new[]{typeof(CoreBase).Assembly, typeof(GameObject).Assembly}){
			Type t = a.GetTypes().FirstOrDefault(x => x.Name == name || x.FullName == name);
			if(t != null){
				return t;
				}
			}
		throw new ArgumentException("no type " + name);
		}

	public static string Path(Transform t){
		// Gives the root-to-object form that Find takes back.
		return t.parent == null ? t.name : Path(t.parent) + "/" + t.name;
		}

	private static object Parse(string text, Type type){
		if(type == typeof(string)){
			return text;
			}
		if(type.IsEnum){
			return Enum.Parse(type, text, true);
			}
		if(type == typeof(Vector2) || type == typeof(Vector3) || type == typeof(Color)){
			// For example, a Color of "1,0,0" is opaque red, because alpha defaults to 1 when only
			// three values are given.
			float[] v = text.Split(',').Select(s => float.Parse(s, CultureInfo.InvariantCulture)).ToArray();
			if(type == typeof(Vector2)){
				return new Vector2(v[0], v[1]);
				}
			return type == typeof(Vector3) ? new Vector3(v[0], v[1], v[2]) : new Color(v[0], v[1], v[2], v.Length > 3 ? v[3] : 1);
			}
		if(type.IsArray){
			// Items are split on ';', so a Vector3[] can be written "0,0,0;1,0,0"; empty text
			// gives an empty array.
			string[] items = text.Length == 0 ? new string[0] : text.Split(';');
			Array array = Array.CreateInstance(type.GetElementType(), items.Length);
			for(int i = 0; i < items.Length; i++){
				array.SetValue(Parse(items[i], type.GetElementType()), i);
				}
			return array;
			}
		if(type == typeof(Material)){
			return new Material(Shader.Find(text));
			}
		if(type == typeof(Mesh)){
			return new Mesh{vertices = (Vector3[])Parse(text, typeof(Vector3[]))};
			}
		if(type == typeof(GameObject)){
			return Find(text);
			}
		if(typeof(Component).IsAssignableFrom(type)){
			return Find(text).GetComponent(type);
			}
		// Anything else goes through Convert with the invariant culture, so numbers use a dot.
		return Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
		}

	// ---- commands ----

	private static void Click(GameObject go){
		Button button = Get<Button>(go);
		// The checks come in order: inactive first, then unreachable; only after both does onClick
		// run, with no frame advanced.
		if(!go.activeInHierarchy){
			Console.WriteLine(Path(go.transform) + " is inactive");
			}
		else if(!Reachable(button)){
			Console.WriteLine(Path(go.transform) + " is not interactable");
			}
		else{
			Console.WriteLine("clicked " + Path(go.transform));
			button.onClick.Invoke();
			}
		}

	/// <summary>Whether the engine's pointer can press the button: interactable, under no CanvasGroup that is not interactable or blocks no raycasts.</summary>
	private static bool Reachable(Button button){
		// The walk covers the button's own object and every ancestor up to the root.
		for(Transform t = button.transform; t != null; t = t.parent){
			CanvasGroup group = t.GetComponent<CanvasGroup>();
			if(group != null && (!group.interactable || !group.blocksRaycasts)){
				return false;
				}
			}
		return button.interactable;
		}

	private static void Call(string[] words){
		// The instance form is "call PATH Component Method args"; when there are fewer than four
		// words or the path is not found, the static form "call Type.Method args" is used, with
		// the arguments starting at the third word.
		GameObject go = words.Length >= 4 ? TryFind(words[1]) : null;
		object target = go == null ? null : Get(go, words[2]);
		Type type = target?.GetType() ?? Type(words[1].Substring(0, Math.Max(0, words[1].LastIndexOf('.'))));
		string method = go == null ? words[1].Substring(words[1].LastIndexOf('.') + 1) : words[3];
		int first = go == null ? 2 : 4;
		string[] args = words.Skip(first).ToArray();
		// The first public method with that name and argument count is chosen, and each argument
		// is parsed to its parameter's type.
		MethodInfo m = type.GetMethods(BindingFlags.Public | (target == null ? BindingFlags.Static : BindingFlags.Instance))
			.FirstOrDefault(x => x.Name == method && x.GetParameters().Length == args.Length)
			?? throw new ArgumentException("no method " + method + " with " + args.Length + " arguments in " + type.Name);
		ParameterInfo[] ps = m.GetParameters();
		object result = m.Invoke(target, args.Select((a, i) => Parse(a, ps[i].ParameterType)).ToArray());
		Console.WriteLine(m.ReturnType == typeof(void) ? "called " + type.Name + "." + method : type.Name + "." + method + " = " + result);
		}

	private static void Show(Transform t){
		// Only the object's own active flag is checked; an inactive object hides its whole
		// subtree.
		if(!t.gameObject.activeSelf){
			return;
			}
		List<string> parts = new List<string>();
		// Only text, slider, input, button and image details are reported, in the order of the
		// components.
		foreach(Component c in t.GetComponents<Component>()){
			switch(c){
				case Text text:
					parts.Add("text \"" + text.text.Replace("\n", "\\n") + "\"");
					break;
				case Slider slider:
					parts.Add("value " + slider.value.ToString(CultureInfo.InvariantCulture));
					break;
				case InputField field:
					parts.Add("input \"" + field.text + "\"");
					break;
				case Button button:
					parts.Add(Reachable(button) ? "button" : "button (not interactable)");
					break;
				case Image image:
					parts.Add("image " + image.color + (image.sprite != null ? " sprite " + image.sprite.name : ""));
					break;
				}
			}
		Console.WriteLine(Path(t) + (parts.Count > 0 ? ": " + string.Join(", ", parts) : ""));
		foreach(Transform child in t){
			Show(child);
			}
		}

	private static void Shot(GameObject go, string file){
		// A RawImage's texture is used first, otherwise an Image's sprite texture; the file name
		// is everything after the path.
		Texture texture = go.GetComponent<RawImage>()?.texture ?? go.GetComponent<Image>()?.sprite?.texture;
		if(texture == null){
			throw new ArgumentException(Path(go.transform) + " shows no texture");
			}
		Texture2D copy = new Texture2D(texture.width, texture.height);
		copy.SetPixels(texture.Pixels);
		File.WriteAllBytes(file, copy.EncodeToPNG());
		Console.WriteLine("wrote " + file + " (" + texture.width + "x" + texture.height + ")");
		}

	private static void Pick(string value){
		// Answer returns false when no native picker is waiting.
		if(!NativePicker.Answer(value)){
			throw new ArgumentException("no picker is open");
			}
		Console.WriteLine("picked " + value);
		}
	}
