/*
 * Writes the scene-management settings into the generated CoreSceneData class and registers
 * CoreSceneManager as a module to initialize. The static constructor runs once, when the class is
 * first used.
 */
using UnityEngine;

public class CoreSceneManagerRegistrar {
	/// <summary>
	/// Default settings copied into CoreSceneData. The grid template shows a gap as a null cell and
	/// a link to a language term as a CoreSceneTermLink. StaticInit reads each of these fields by
	/// name, so their names and types have to stay in step with it.
	/// </summary>
	static readonly string[] dataLines = new string[] {        // data-lines that will be added
        "public static CoreSceneLink[,] sceneStructure = new CoreSceneLink[,] {\n" +
            "\t\t{ //row\n" +
            "\t\t\tnew CoreSceneLink(\"homeSceneName\", \"Home\"), //column (name of the scene, title that will be shown in the navigator and scene selection)\n" +
            "\t\t\tnew CoreSceneLink(\"scene1Name\", \"Scene 1\"), \n" +
            "\t\t\tnew CoreSceneLink(\"scene2Name\", \"Scene 2\"), \n" +
            "\t\t}, {\n" +
            "\t\t\tnull, //no scene here\n" +
            "\t\t\tnew CoreSceneLink(\"scene1aName\", \"Scene 1a\"), \n" +
            "\t\t\tnew CoreSceneTermLink(\"scene2aName\", \"scene2aTermID\"), //column (name of the scene, id of the term that will be linked to the scene (requires module: language))\n" +
            "\t\t}\n" +
            "\t};\n", // sceneStructure

        "public static CoreSceneLink homeScene = sceneStructure[0,0]; //if a home scene is used",
		"public static CoreSceneLink startScene = sceneStructure[0,0]; //which scene to load first. if there is a home scene it is typical the same",
		"public static bool useLoadingScene = true; //load a loading scene before loading the desired scene.",
		"public static bool useLoadingSceneWhenSwitchingStates = false; //load a loading scene before loading the same scene with a different state.",
		"public static string loadingSceneName = \"LoadingScene\"; //the name of the loading scene.",
		"public static bool autoCreateThumbnails = false; //if set to true, a thumbnail will be generated after each scene- or state-change. ",
		"public static bool saveThumbnailsToPlayerPrefs = false;",
		"public static bool saveThumbnailsToAssets = true; //only works in edit mode",
        "public static bool thumbnailCropEmptySpace = true; //if set to true the empty space of the thumbnaiul will be cropped",
		"public static int thumbnailWidth = 128;",
		"public static int thumbnailHeight = 128;"
	};
	
	/// <summary>
	/// Paired by position with dataLines: entry i has to be the start of dataLines[i], and both
	/// arrays need the same length and order.
	/// </summary>
	static readonly string[] checkingDataLines = new string[] {          //lines to identify if data-lines are already added
		"public static CoreSceneLink[,] sceneStructure = new CoreSceneLink[,] {",
		"public static CoreSceneLink homeScene =",
		"public static CoreSceneLink startScene =",
		"public static bool useLoadingScene =",
		"public static bool useLoadingSceneWhenSwitchingStates =",
		"public static string loadingSceneName =",
		"public static bool autoCreateThumbnails =",
		"public static bool saveThumbnailsToPlayerPrefs =",
		"public static bool saveThumbnailsToAssets =",
        "public static bool thumbnailCropEmptySpace =",
		"public static int thumbnailWidth =",
		"public static int thumbnailHeight ="        
	};
	
    static CoreSceneManagerRegistrar () {
        CoreDataManager.CreateDataFile ("CoreSceneData", dataLines);
		// Each line is indented with a tab and added before the end marker; its paired checking
		// line is passed along so a setting that is already there can be recognised.
		for (int i = 0; i < dataLines.Length; i++) CoreDataManager.AddDataFileLineBeforeMarker ("CoreSceneData", "\t" + dataLines[i], CoreDataManager.endMarker, checkingDataLines[i]);
		CoreModuleManager.AddModuleInitializer ("CoreSceneManager");
	}
	
	public static void Uninstall () {
	}
}
