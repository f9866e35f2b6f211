/*
 * Static UI flags for the welcome screen, main infobox and navigator, plus a 280×280 scaling
 * reference size.
 */
using UnityEngine;

public class CoreUIData
{

    public static bool showWelcomeScreen;

    public static bool createMainInfobox;
    public static bool createNavigator;

    public static bool scaleWithScreenSize = true;
    public static Vector2 referenceScreenSize = new Vector2(280, 280);
}
