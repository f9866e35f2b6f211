/// <summary>
/// Static array of four type names listed as module initializer types.
/// </summary>
public class CoreModuleData
{

    public static string[] moduleInitializerTypeNames = { "CoreCamera", "CoreLanguage", "CoreSceneManager", "CoreUI" };
}
