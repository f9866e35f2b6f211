/*
 * Declares a set of named static methods with empty bodies, so calling any of them has no effect.
 */
using UnityEngine;

public static class _Scenarios 
{
	public static void XML_Serialization()
	{
	}
	
	public static void ModuleCommunication()
	{
	}
	
	public static void Transitions()
	{
	}
	
	public static void ScalingToRect()
	{
	}
	
	public static void NotifyDifferentObjects()
	{
	}
	
	public static void SceneManagement()
	{
	}
	
	public static void UIObject()
	{
	}

    public static void Infobox()
    {
    }
}
