using System;
using UnityEngine;

#if UNITY_EDITOR
using UnityEditor;
using System.IO;
#endif

public class CoreDataManager{
	
	public const string dataPath = "Assets/_coreData/";
	public const string insertMarker = "//insertMarker - do not alter or delete this line!";
	public const string endMarker = "//endMarker - do not alter or delete this line!";
	
	public static void CreateDataFile(string fileName, string[] lines, bool overrideFile = false){
		#if UNITY_EDITOR
		if(!File.Exists(dataPath+fileName+".cs") || overrideFile){
			Debug.Log("Creating "+dataPath+fileName+".cs");
			File.WriteAllLines(dataPath+fileName+".cs",lines);
			AssetDatabase.Refresh();
			}
		#endif
		}
	
	public static void AddDataFileLineBeforeMarker(string fileName, string newLine, string markerLine = CoreDataManager.endMarker, string dontAddIfExists = null){
		#if UNITY_EDITOR
		Debug.Log("Adding Line "+newLine+" to "+dataPath+fileName+".cs");
		string[] lines = File.ReadAllLines(dataPath+fileName+".cs");
		bool addMarkerLine = true;
		for(int i = lines.Length-1; i >= 0; i--){
			if(dontAddIfExists == null || !lines[i].Contains(dontAddIfExists)){
				if(i > 0 && lines[i-1].Contains(CoreDataManager.insertMarker)){
					ArrayExtensions.Insert(ref lines,i,newLine);
					break;
					}
				else if(i > 0 && lines[i].Contains(CoreDataManager.insertMarker)){
					ArrayExtensions.Insert(ref lines,i+1,newLine);
					break;
					}
				else if(lines[i].Contains(markerLine)){
					ArrayExtensions.Insert(ref lines,i,newLine);
					break;
					}
				}
			else{
				addMarkerLine = false;
				break;
				}
			}
		File.WriteAllLines(dataPath+fileName+".cs",lines);
		if(addMarkerLine && newLine != CoreDataManager.insertMarker){
			AddDataFileLineBeforeMarker(fileName,CoreDataManager.insertMarker,CoreDataManager.endMarker);
			}
		#endif
		}
	
	public static void RemoveDataFileLineBeforeMarker(string fileName, string lineContains){
		#if UNITY_EDITOR
		Debug.Log("Removing Line containing "+lineContains+" from "+dataPath+fileName+".cs");
		string[] lines = File.ReadAllLines(dataPath+fileName+".cs");
		for(int i = lines.Length-1; i >= 0; i--){
			if(lines[i].Contains(lineContains)){
				ArrayExtensions.RemoveAt(ref lines,i);
				break;
				}
			}
		File.WriteAllLines(dataPath+fileName+".cs",lines);
		#endif
		}
	
	public static void AddSceneToBuildSettings(string path, int preferredPosition = -1){
		#if UNITY_EDITOR
		var scenes = EditorBuildSettings.scenes;
		EditorBuildSettingsScene scene = null;
		for(int i = 0; i < scenes.Length; i++){
			if(scenes[i].path == path){
				scene = scenes[i];
				ArrayExtensions.RemoveAt(ref scenes,i);
				break;
				}
			}
		if(scene == null){
			scene = new EditorBuildSettingsScene();
			}
		scene.path = path;
		ArrayExtensions.Insert(ref scenes,preferredPosition == -1 ? scenes.Length : preferredPosition,scene);
		EditorBuildSettings.scenes = scenes;
		#endif
		}
	}
