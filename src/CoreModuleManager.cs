using System.Collections.Generic;
using System.IO;

using UnityEngine;

#if UNITY_EDITOR
using UnityEditor;
#endif

[ExecuteInEditMode]
public class CoreModuleManager:MonoBehaviour{
	
	public static GameObject rootGameObject;
	
	public static List<CoreVersionEntry> moduleVersions = new List<CoreVersionEntry>();
	
	private static string[] lines = new string[]{
		"public static string[] moduleInitializerTypeNames = new string[] {",
		"\t"+CoreDataManager.insertMarker,
		"};",
		};
	
	public static void AddModuleVersion(string moduleName, string moduleVersion){
		for(int i = 0; i < moduleVersions.Count; i++){
			if(moduleVersions[i].id == moduleName){
				return;
				}
			}
		moduleVersions.Add(new CoreVersionEntry(){id=moduleName, version=moduleVersion});
		}
	
	public static bool ModuleInstalled(string moduleName){
		for(int i = 0; i < moduleVersions.Count; i++){
			if(moduleVersions[i].id == moduleName){
				return true;
				}
			}
		return false;
		}
	
	public static GameObject GetOrCreateRootGameObject(string moduleName){
		if(CoreBase.rootGameObject == null){
			return null;
			}
		if(rootGameObject == null){
			rootGameObject = TransformSupplier.GetOrCreateChild("Modules", CoreBase.rootGameObject);
			}
		return TransformSupplier.GetOrCreateChild(moduleName, rootGameObject);
		}
	
	public static T GetOrCreateRootGameObject<T>(string moduleName) where T:Component{
		if(CoreBase.rootGameObject == null){
			return null;
			}
		if(rootGameObject == null){
			rootGameObject = TransformSupplier.GetOrCreateChild("Modules", CoreBase.rootGameObject);
			}
		GameObject go = TransformSupplier.GetOrCreateChild(moduleName, rootGameObject);
		var component = go.GetComponent<T>();
		if(component == null){
			component = go.AddComponent<T>();
			}
		return component;
		}
	
	public static void AddModuleInitializer(string className){
		if(!File.Exists(CoreDataManager.dataPath+"CoreModuleData.cs")){
			CoreDataManager.CreateDataFile("CoreModuleData", lines);
			}
		CoreDataManager.AddDataFileLineBeforeMarker("CoreModuleData", "\t\t\""+className+"\",", CoreDataManager.insertMarker);
		}
	
	public static void RemoveModuleInitializer(string className){
		CoreDataManager.RemoveDataFileLineBeforeMarker("CoreModuleData", "\t\t\""+className+"\",");
		}
	}
