using System;
using System.Diagnostics;
using System.IO;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Runs the player as a person would, each run in a data folder of its own.</summary>
public sealed class PlayerRun{
	public readonly string dataPath = Directory.CreateTempSubdirectory("mbp-test-").FullName;

	/// <summary>Runs the player on the given commands and returns what it printed.</summary>
	public string Run(params string[] commands){
		ProcessStartInfo start = new ProcessStartInfo("dotnet", Path.Combine(AppContext.BaseDirectory, "player.dll"));
		start.RedirectStandardInput = true;
		start.RedirectStandardOutput = true;
		start.Environment["UNITY_PERSISTENT_DATA_PATH"] = dataPath;
		using(Process p = Process.Start(start)){
			p.StandardInput.Write(string.Join("\n", commands) + "\nquit\n");
			p.StandardInput.Close();
			string output = p.StandardOutput.ReadToEnd();
			Assert.True(p.WaitForExit(120000), "the player did not end");
			return output;
			}
		}
	}
