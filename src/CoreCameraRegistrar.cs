/*
 * A static constructor registers "CoreCamera" with CoreModuleManager on the type's first use;
 * Uninstall does nothing.
 */
using UnityEngine;

public class CoreCameraRegistrar
{
    static CoreCameraRegistrar()
    {
        CoreModuleManager.AddModuleInitializer("CoreCamera");
    }

    public static void Uninstall()
    {

    }
}
