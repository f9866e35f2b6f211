using System;
using System.IO;

/// <summary>Starts the player's scene inside the test process, with a data folder of its own.</summary>
public static class InProcess{
	public static void Start(){
		Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", Directory.CreateTempSubdirectory("mbp-test-").FullName);
		Program.Start();
	}
}
