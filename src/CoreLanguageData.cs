/// <summary>
/// Static language configuration: supported language names, start and fallback languages, and the
/// resource paths listed for import.
/// </summary>
public class CoreLanguageData
{

    public static string[] supportedLanguages = { "english", "german" };
    public static string startLanguage = "english";
    public static string fallbackLanguage = "english";

    public static string[] resourcesToImport =
    {
		"CoreLanguageSystemData",
		"language/MyBloodPressure",
		"language/heartMarker",
		"language/cell_library"
	};
}
