/// <summary>
/// Its static constructor ensures a CoreLanguageData file exists and holds default settings:
/// English as the only supported, start and fallback language, and two resources to import. Each
/// default line is added before the file's end marker together with the matching declaration prefix
/// from checkingDataLines, paired by index, and CoreLanguage is then registered as a module
/// initializer.
/// </summary>
public class CoreLanguageRegistrar 
{
	static string[] dataLines = new string[] 
	{
		"public static string[] supportedLanguages = new string[] {\n\t\tCoreLanguage.ENGLISH\n\t};\n",	
		"public static string startLanguage = CoreLanguage.ENGLISH;",
		"public static string fallbackLanguage = CoreLanguage.ENGLISH; // if a term is not found it will again be searchend in the fallback language",
		"public static string[] resourcesToImport = new string[] {\n\t\t\"CoreLanguageSystemData\",\n\t\t\"ExampleLanguageData\"\n\t};\n"	
	};	
	static string[] checkingDataLines = new string[] 
	{
		"public static string[] supportedLanguages =",	
		"public static string startLanguage =",
		"public static string fallbackLanguage =",
		"public static string[] resourcesToImport ="
		
	};	
	static CoreLanguageRegistrar()
	{
		CoreDataManager.CreateDataFile ("CoreLanguageData", dataLines, false);

		for (int i = 0; i < dataLines.Length; i++) 
		{
			CoreDataManager.AddDataFileLineBeforeMarker("CoreLanguageData", "\t"+dataLines[i], CoreDataManager.endMarker, checkingDataLines[i]);

		}

		CoreModuleManager.AddModuleInitializer ("CoreLanguage");
	}

	public static void Uninstall()
	{

	}
}
