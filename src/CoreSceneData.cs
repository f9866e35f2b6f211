/// <summary>
/// Static scene configuration: a two-dimensional scene link table created with one row and zero
/// columns, null home and start scenes, loading-scene switches and name, and thumbnail creation,
/// storage, cropping and 128×128 size settings.
/// </summary>
public class CoreSceneData
{

    public static CoreSceneLink[,] sceneStructure = new CoreSceneLink[1, 0];

    public static CoreSceneLink homeScene = null;

    public static CoreSceneLink startScene = null;

    public static bool useLoadingScene = false;
    public static bool useLoadingSceneWhenSwitchingStates = false;
    public static string loadingSceneName = "LoadingScene";

    public static bool autoCreateThumbnails = false;

    public static bool saveThumbnailsToPlayerPrefs = false;
    public static bool saveThumbnailsToAssets = false;

    public static bool thumbnailCropEmptySpace = true;
    public static int thumbnailWidth = 128;
    public static int thumbnailHeight = 128;
}
