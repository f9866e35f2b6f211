using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// The UI module: reads CoreUIData and builds the UI root (canvas, event system, main container,
/// marker manager and infobox manager), then the main infobox, the navigator and the welcome box.
/// </summary>
public class CoreUI : MonoBehaviour
{
	public const string moduleName = "CoreUI";
	public const string moduleVersion = "3.0 beta 1";

	public static CoreUI instance;

	public Canvas canvas;

	//	------------------------------------

	public static void StaticInit()
	{
		CoreModuleManager.AddModuleVersion(moduleName, moduleVersion);

		CoreUIPrefs.Init();
		CoreUIOptionsMenu.Init();

		if(!Application.isPlaying || instance != null)
		{
			return;
		}

		GameObject root = CoreModuleManager.GetOrCreateRootGameObject(moduleName);
		if(root == null)
		{
			return;
		}
		root.AddComponent<RectTransform>();
		instance = root.AddComponent<CoreUI>();
		instance.Init();
	}

	void Init()
	{
		canvas = gameObject.AddComponent<Canvas>();
		canvas.renderMode = RenderMode.ScreenSpaceOverlay;
		UpdateScaleFactor();

		gameObject.AddComponent<EventSystem>();

		CoreUIMainContainer mainContainer = CreateChild<CoreUIMainContainer>("CoreUIMainContainer", transform);
		CreateChild<CoreUIMarkerManager>("CoreUIMarkerManager", mainContainer.transform);
		CreateChild<CoreUIInfoboxManager>("CoreUIInfoboxManager", mainContainer.transform);

		if(ReadData("createNavigator", false))
		{
			GameObject navigator = ResourceSupplier.LoadGameObject("CoreUINavigator");
			if(navigator != null)
			{
				CoreUISupplier.InstantiateObject(navigator, mainContainer.transform, false).name = "CoreUINavigator";
			}
		}

		if(ReadData("createMainInfobox", false))
		{
			CoreUIInfoboxManager.CreateMainInfobox();
		}

		if(ReadData("showWelcomeScreen", false) && !CoreUIPrefs.dontShowWelcomeScreenByUser)
		{
			CoreUIInfoboxManager.CreateWelcomeInfobox();
		}
	}

	static bool ReadData(string fieldName, bool defaultValue)
	{
		return (bool)ClassSupplier.GetStaticFieldOfClass(ClassSupplier.GetClass("CoreUIData"), fieldName, defaultValue);
	}

	static T CreateChild<T>(string childName, Transform parent) where T : Component
	{
		GameObject child = new GameObject(childName);
		RectTransform rt = child.AddComponent<RectTransform>();
		rt.SetParent(parent, false);
		rt.anchorMin = Vector2.zero;
		rt.anchorMax = Vector2.one;
		rt.offsetMin = Vector2.zero;
		rt.offsetMax = Vector2.zero;
		return child.AddComponent<T>();
	}

	// as a CanvasScaler that scales with the screen size and matches width and height half each
	void UpdateScaleFactor()
	{
		Vector2 reference = (Vector2)ClassSupplier.GetStaticFieldOfClass(ClassSupplier.GetClass("CoreUIData"), "referenceScreenSize", new Vector2(Screen.width, Screen.height));
		if(!ReadData("scaleWithScreenSize", false) || reference.x <= 0 || reference.y <= 0)
		{
			canvas.scaleFactor = 1;
			return;
		}
		// 2 ^ (the mean of the two ratios' logarithms) is their geometric mean
		canvas.scaleFactor = Mathf.Sqrt((Screen.width / reference.x) * (Screen.height / reference.y));
	}

	void Update()
	{
		UpdateScaleFactor();
	}

	void OnDestroy()
	{
		if(instance == this)
		{
			instance = null;
		}
	}
}
