/// <summary>
/// Static application settings: a name, a version string, two remote XML locations, and two boolean
/// flags for news and updates.
/// </summary>
public class CoreBaseData
{

    public static string applicationName = "MyBloodPressure";
    public static string applicationVersion = "1.0";
    public static string newsLocation = "http://updates.example/data/news2.xml";
    public static string versionsLocation = "http://updates.example/data/versions.xml";
    public static bool lookForNews;
    public static bool lookForUpdates;
}
