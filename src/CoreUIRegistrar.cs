/// <summary>
/// A static constructor runs when the class is first accessed. It creates the "CoreUIData" file
/// from dataLines, then inserts each line, tab-indented, before CoreDataManager.endMarker, passing
/// the matching checkingDataLines entry (the same declaration without its value). The two arrays
/// must therefore keep the same length and order. It then adds the loading scene at build index 0
/// and registers the "CoreUI" module initializer. Uninstall does nothing.
/// </summary>
public class CoreUIRegistrar
{

	// - local -

    private static string[] dataLines={
		                                "public static bool showWelcomeScreen = true;",
		                                "public static bool createMainInfobox = true;",
		                                "public static bool createNavigator = true;",
		                                "public static bool scaleWithScreenSize = true;",
                                        "public static Vector2 referenceScreenSize = new Vector2(1280f, 720f);"
	                                  };
    private static string[] checkingDataLines={
												"public static bool showWelcomeScreen =",
												"public static bool createMainInfobox =",
												"public static bool createNavigator =",
												"public static bool scaleWithScreenSize =",
                                                "public static Vector2 referenceScreenSize ="
                                  			  };


	// - init -
	
	static CoreUIRegistrar ()
	{
		CoreDataManager.CreateDataFile ("CoreUIData", dataLines);
		
		for (int i=0; i<dataLines.Length; i++)
		{
			CoreDataManager.AddDataFileLineBeforeMarker ("CoreUIData","\t"+dataLines[i],CoreDataManager.endMarker,checkingDataLines[i]);
		}		

        CoreDataManager.AddSceneToBuildSettings("Assets/_core/_modules/ui/LoadingScene",0);

        CoreModuleManager.AddModuleInitializer("CoreUI");
    }

	public static void Uninstall ()
	{
	
	}
}
