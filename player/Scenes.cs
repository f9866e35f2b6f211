// The app's scenes and prefabs, built in code as the scene and prefab files would hold them
// (those files are not written), registered with the engine stand-in.
using System;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

public static class Scenes{

	public const string appScene = "MyBloodPressure";

	public static void Register(){
		Engine.scenes[appScene] = App;
		Engine.scenes[CoreSceneData.loadingSceneName] = Loading;
		PaintingScene.Register();
		Engine.buildingAssets = true;
		try{
			Prefabs();
			}
		finally{
			Engine.buildingAssets = false;
			}
		}

	/// <summary>The app's scene: what its scene file holds.</summary>
	private static void App(){
		new GameObject("CoreBase").AddComponent<CoreBase>();
		AppScene.Build();
		}

	/// <summary>The loading scene: CoreBase and the object with CoreLoadingScene.</summary>
	private static void Loading(){
		new GameObject("CoreBase").AddComponent<CoreBase>();
		new GameObject("CoreLoadingScene").AddComponent<CoreLoadingScene>();
		}

	/// <summary>The prefabs that the code loads from Resources.</summary>
	private static void Prefabs(){
		GameObject cameraInput = Prefab("CoreCameraInput");
		CameraInput(cameraInput, CoreCameraInput.ActionType.RotateHorizontal, CoreInputRule.MouseRules.MoveHorizontal, 0);
		CameraInput(cameraInput, CoreCameraInput.ActionType.RotateVertical, CoreInputRule.MouseRules.MoveVertical, 0);
		foreach(int button in new[]{1, 2}){
			CameraInput(cameraInput, CoreCameraInput.ActionType.DragHorizontal, CoreInputRule.MouseRules.MoveHorizontal, button);
			CameraInput(cameraInput, CoreCameraInput.ActionType.DragVertical, CoreInputRule.MouseRules.MoveVertical, button);
			}
		CameraInput(cameraInput, CoreCameraInput.ActionType.Zoom, CoreInputRule.MouseRules.ScrollWheel, -1);
		foreach((KeyCode key, CoreCameraInput.ActionType action, float value) in new[]{
			(KeyCode.LeftArrow, CoreCameraInput.ActionType.RotateHorizontal, -0.005f), (KeyCode.RightArrow, CoreCameraInput.ActionType.RotateHorizontal, 0.005f),
			(KeyCode.UpArrow, CoreCameraInput.ActionType.RotateVertical, 0.005f), (KeyCode.DownArrow, CoreCameraInput.ActionType.RotateVertical, -0.005f)}){
			CoreCameraInput input = Child<CoreCameraInput>(cameraInput.transform, key.ToString());
			input.actionType = action;
			input.valueMultiplier = value;
			input.rules = new[]{new CoreInputRule{ruleType = CoreInputRule.RuleType.Keyboard, useKeyCode = true, keyCode = key, keyboardRule = CoreInputRule.KeyboardRules.Hold}};
			}
		CoreCameraBackground background = Prefab("CoreCameraBackground", typeof(Canvas), typeof(CoreCameraBackground)).GetComponent<CoreCameraBackground>();
		background.canvas = background.GetComponent<Canvas>();
		background.rawImage = Child<RawImage>(background, "rawImage");
		background.aspectRatioFitter = background.rawImage.gameObject.AddComponent<AspectRatioFitter>();
		background.fadeRawImage = Child<RawImage>(background, "fadeRawImage");
		background.fadeAspectRatioFitter = background.fadeRawImage.gameObject.AddComponent<AspectRatioFitter>();
		Prefab("CoreCameraLight", typeof(Light), typeof(CoreCameraLight));
		CoreCameraColorBlend blend = Fill(Prefab("CoreCameraColorBlend", typeof(Canvas), typeof(CoreCameraColorBlend)).GetComponent<CoreCameraColorBlend>());
		blend.canvas = blend.GetComponent<Canvas>();
		blend.SetColor(Color.clear);
		UIPrefabs.Register();
		}

	/// <summary>A camera input that holds while the mouse button is down (none for -1) and gives the rule's value, a move as a share of the screen.</summary>
	private static void CameraInput(GameObject parent, CoreCameraInput.ActionType action, CoreInputRule.MouseRules rule, int button){
		CoreCameraInput input = Child<CoreCameraInput>(parent.transform, action + (button > 0 ? " " + button : ""));
		input.actionType = action;
		CoreInputRule value = new CoreInputRule{ruleType = CoreInputRule.RuleType.Mouse, mouseRule = rule, screenRelativeValues = true};
		input.rules = button < 0 ? new[]{value} : new[]{new CoreInputRule{ruleType = CoreInputRule.RuleType.Mouse, mouseRule = CoreInputRule.MouseRules.Hold, mouseButton = button}, value};
		input.ruleValueIndex = input.rules.Length - 1;
		}

	// ---- helpers ----

	/// <summary>A prefab that Resources.Load finds under its name, with the given components.</summary>
	internal static GameObject Prefab(string name, params Type[] components){
		bool ui = Array.Exists(components, t => t == typeof(Canvas) || typeof(Graphic).IsAssignableFrom(t));
		GameObject go = new GameObject(name, ui);
		foreach(Type t in components){
			go.AddComponent(t);
			}
		Engine.prefabs[name] = go;
		return go;
		}

	/// <summary>A child of the component's object, with a component of the given type.</summary>
	internal static T Child<T>(Component parent, string name) where T : Component{
		GameObject child = new GameObject(name, parent.transform is RectTransform);
		child.transform.SetParent(parent.transform, false);
		return child.AddComponent<T>();
		}

	/// <summary>Gives a text the CoreUITextSetter that sets it; its text is empty, as a scene's serialized string is.</summary>
	internal static CoreUITextSetter Setter(Text text){
		CoreUITextSetter setter = text.gameObject.AddComponent<CoreUITextSetter>();
		setter.textField = text;
		setter.rectTransform = text.rectTransform;
		UIPrefabs.Set(setter, "_text", "");
		return setter;
		}

	/// <summary>Gives a component the child objects that its empty reference fields name, as a prefab holds them.</summary>
	internal static T Fill<T>(T component) where T : Component{
		bool ui = component.transform is RectTransform;
		for(Type t = component.GetType(); t != typeof(MonoBehaviour); t = t.BaseType){
			foreach(FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)){
				bool serialized = (f.IsPublic || f.GetCustomAttribute<SerializeField>() != null) && !f.IsDefined(typeof(NonSerializedAttribute));
				if(!serialized || f.GetValue(component) as UnityEngine.Object != null){
					continue;
					}
				if(f.FieldType == typeof(GameObject) || (typeof(Component).IsAssignableFrom(f.FieldType) && !f.FieldType.IsAbstract && f.FieldType != typeof(Canvas))){
					GameObject child = Child<Transform>(component, f.Name).gameObject;
					if(f.FieldType == typeof(CoreUITextSetter)){
						Setter(child.AddComponent<Text>());
						}
					f.SetValue(component, f.FieldType == typeof(GameObject) ? child : (object)(child.GetComponent(f.FieldType) ?? child.AddComponent(f.FieldType)));
					}
				}
			}
		return component;
		}
	}
