using System;
using System.Collections;
using System.IO;
using System.Reflection;

/// <summary>Starts the player's scene inside the test process, with a data folder of its own.</summary>
public static class InProcess{
	public static void Start(){
		Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", Directory.CreateTempSubdirectory("mbp-test-").FullName);
		// a new process would start without the listeners that the last test's scene left behind
		// and in portrait, the screen that the last test's chart may have turned
		UnityEngine.Screen.orientation = UnityEngine.ScreenOrientation.Portrait;
		// and with the camera input that an open settings panel of the last test locked free again
		CoreCameraInputManager.lockAll = false;
		((IList)typeof(CoreEventSystem).GetField("eventListeners", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null)).Clear();
		Program.Start();
	}
}
