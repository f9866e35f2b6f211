/*
 * Bootstraps the framework whenever the component is enabled, in play mode and in the editor. It
 * finds the CoreBaseData and CoreModuleData classes by name through ClassSupplier, copies their
 * settings into static fields, and runs each listed module's StaticInit. Only while playing does
 * it then start the news download and, on standalone players, the update check. Other code reads
 * the static fields, such as isMobile in CoreInput and instance in CoreNewsManager. Update
 * compares the screen size each frame and dispatches a resolution-change event when it differs.
 */
using System;
using UnityEngine;

[ExecuteInEditMode]
public class CoreBase:MonoBehaviour{
	
	public bool clearPlayerPrefs;
	
	public static CoreBase instance;
	public static GameObject rootGameObject;
	public static string applicationName;
	public static string applicationVersion;
	public static bool lookForNews;
	public static bool lookForUpdates;
	public static bool isStandalone;
	public static bool isMobile;
	public static bool isWebplayer;
	
	/// <summary>
	/// Clearing these lets code that checks CoreBase.rootGameObject for null, such as
	/// CoreModuleManager's root lookup, see that the object is gone.
	/// </summary>
	public void OnDestroy(){
		instance = null;
		rootGameObject = null;
		}
	
	/// <summary>
	/// These are static, so the class lookups and the settings load run once even when OnEnable
	/// fires again.
	/// </summary>
	private static bool dataLoaded;
	private static Type coreModuleData,coreBaseData;
	private static Action[] moduleInitializers;
	
	public void OnEnable(){
		CoreModuleManager.AddModuleVersion("CoreBase", "3.0 beta 11 (8.7.2015)");
		CoreBasePrefs.Init();
		if(coreBaseData == null){
			coreBaseData = ClassSupplier.GetClass("CoreBaseData");
			}
		if(coreModuleData == null){
			coreModuleData = ClassSupplier.GetClass("CoreModuleData");
			}
		// Any slot left null is skipped by the invoke loop further down.
		if(moduleInitializers == null && coreModuleData != null){
			string[] names = ClassSupplier.GetStaticFieldOfClass(coreModuleData, "moduleInitializerTypeNames", null) as string[];
			moduleInitializers = new Action[names.Length];
			for(int i = 0; i < names.Length; i++){
				moduleInitializers[i] = ClassSupplier.GetStaticFunction(names[i], "StaticInit");
				}
			}
		if(!dataLoaded && coreBaseData != null){
			applicationName = ClassSupplier.GetStaticFieldOfClass(coreBaseData, "applicationName", "unknown application").ToString();
			applicationVersion = ClassSupplier.GetStaticFieldOfClass(coreBaseData, "applicationVersion", "unknown application version").ToString();
			lookForNews = (bool)ClassSupplier.GetStaticFieldOfClass(coreBaseData, "lookForNews", true);
			lookForUpdates = (bool)ClassSupplier.GetStaticFieldOfClass(coreBaseData, "lookForUpdates", true);
			dataLoaded = true;
			// noAppName is the default the registrar writes, so this error keeps appearing until a
			// real name is entered.
			if(applicationName == CoreBaseRegistrar.noAppName){
				Debug.LogError("Please set an application name in CoreBaseData.cs");
				}
			}
		// The flags are only ever set to true here and never reset. Platforms not listed, such as
		// the editor, leave all three false.
		switch(Application.platform){
			case RuntimePlatform.OSXPlayer:
			case RuntimePlatform.WindowsPlayer:
				isStandalone = true;
				break;
			case RuntimePlatform.Android:
			case RuntimePlatform.IPhonePlayer:
				isMobile = true;
				break;
			case RuntimePlatform.OSXWebPlayer:
			case RuntimePlatform.WindowsWebPlayer:
				isWebplayer = true;
				break;
			}
		instance = this;
		rootGameObject = gameObject;
		// Recording the starting size keeps Update from dispatching a resolution change on the
		// first frame.
		screenWidth = Screen.width;
		screenHeight = Screen.height;
		if(moduleInitializers != null){
			for(int i = 0; i < moduleInitializers.Length; i++){
				if(moduleInitializers[i] != null){
					moduleInitializers[i].Invoke();
					}
				}
			}
		// Network work is skipped in edit mode because ExecuteInEditMode also runs OnEnable there.
		if(Application.isPlaying){
			if(lookForNews){
				CoreNewsManager.LoadNews();
				}
			if(isStandalone && lookForUpdates){
				CoreUpdateManager.CheckForUpdates();
				}
			}
		}
	
	private static int screenWidth;
	private static int screenHeight;
	
	private void Update(){
		if(screenWidth != Screen.width || screenHeight != Screen.height){
			screenWidth = Screen.width;
			screenHeight = Screen.height;
			CoreEventSystem.DispatchEvent(CoreScreenEvent.RESOLUTION_CHANGE);
			}
		}
	}
