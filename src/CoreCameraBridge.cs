/*
 * Reaches an optional camera module through ClassSupplier reflection, using only type and member
 * names. The moduleInstalled getter runs the check once, caches the result and resolves the two
 * module types. The public methods go through it and do nothing, or return null, when the module
 * is absent.
 */
using System;

using UnityEngine;

/// <summary>
/// Bridge-class to communicate with modules corresponding to CoreCamera via reflections
/// </summary>
public class CoreCameraBridge
{
	private static bool checkedForModule = false;

	private static bool _moduleInstalled = false;

	private static Type coreCameraType = null;

	private static Type coreCameraInputManagerType = null;

	public static bool moduleInstalled
	{
		get 
		{
			// Runs only on first access; because checkedForModule stays true afterwards, a later
			// change to the module state is not seen.
			if(!checkedForModule)
			{
				_moduleInstalled = CoreModuleManager.ModuleInstalled("CoreCamera");
				
				if(_moduleInstalled)
				{
					coreCameraInputManagerType = ClassSupplier.GetClass("CoreCameraInputManager");
					
					coreCameraType = ClassSupplier.GetClass("CoreCamera");
				}
				
				checkedForModule = true;
			}
			
			return _moduleInstalled;
		}
	}
	
	public static void LockAllCameraInputs(bool value)
	{
		if(moduleInstalled)
		{
			ClassSupplier.SetStaticFieldOfClass(coreCameraInputManagerType, "lockAll", value);
		}
	}

	public static Texture2D CreateScreenshot(int width, int height, bool includeBackground, bool cropEmptySpace)
	{
		if(moduleInstalled)
		{
			// The arguments are boxed in this order, so the module's method has to take (int, int,
			// bool, bool); a result that is not a Texture2D becomes null through the as-cast.
			return ClassSupplier.CallStaticFunctionOfClass(coreCameraType, "CreateScreenshot", new object[] {width, height, includeBackground, cropEmptySpace}) as Texture2D;
		}
		else
		{
			return null;
		}
	}

	public static void SetScreenRect(Rect screenRect)
	{
		if(moduleInstalled)
		{
			object coreCameraInstance = ClassSupplier.GetStaticFieldOfClass(coreCameraType, "instance");
			
			if(coreCameraInstance != null)
			{
                // SetFieldOfClass skips both writes unless the instance's runtime type is exactly
                // coreCameraType.
                ClassSupplier.SetFieldOfClass(coreCameraType, coreCameraInstance, "fullscreen", false);

                ClassSupplier.SetFieldOfClass(coreCameraType, coreCameraInstance, "screenRect", screenRect);
			}
		}
	}
}
