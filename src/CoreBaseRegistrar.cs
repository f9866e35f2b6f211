/// <summary>
/// The static constructor makes sure the generated CoreBaseData source file exists with default
/// field lines. It then hands each default line, with that field's declaration prefix as the
/// do-not-add check, to CoreDataManager to place before the end marker.
/// </summary>
public class CoreBaseRegistrar{
	
	public static readonly string noAppName = "enter_app_name_here";
	
	private static string[] dataLines = new string[]{
		"public static string applicationName = \""+noAppName+"\";",
		"public static string applicationVersion = \"1.0\";",
		"public static bool lookForNews = true;",
		"public static string newsLocation = \"http://data-server.example/data/news2.xml\";",
		"public static bool lookForUpdates = true;",
		"public static string versionsLocation = \"http://data-server.example/data/versions.xml\";"
		};
	
	/// <summary>
	/// Each entry is the value-less prefix of the dataLines entry at the same index, so the two
	/// arrays must stay in the same order.
	/// </summary>
	private static string[] checkingDataLines = new string[]{
		"public static string applicationName =",
		"public static string applicationVersion =",
		"public static bool lookForNews =",
		"public static string newsLocation =",
		"public static bool lookForUpdates =",
		"public static string versionsLocation ="
		};
	
	static CoreBaseRegistrar (){
		CoreDataManager.CreateDataFile("CoreBaseData", dataLines);
		for(int i = 0; i < dataLines.Length; i++){
			CoreDataManager.AddDataFileLineBeforeMarker("CoreBaseData", "\t"+dataLines[i], CoreDataManager.endMarker, checkingDataLines[i]);
			}
		}
	
	}
