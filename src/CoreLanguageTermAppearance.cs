/*
 * Records one application and the scene names in which a term content appears, serialized as an
 * application attribute with Scene elements. AddScene grows the array by one only for scenes not
 * yet listed, and CreateClone copies the scene array so the clone can change independently.
 */
using System;
using System.Xml.Serialization;

public class CoreLanguageTermAppearance 
{
	[XmlAttribute ("application")]
	public string application;

	[XmlElement ("Scene")]
	public string[] scenes;

	public bool ContainsScene(string scene)
	{
		if(scenes == null) return false;
		return Array.IndexOf(scenes, scene) != -1;
	}
 
	public void AddScene(string scene)
	{
		if(!ContainsScene(scene))
		{
			if (this.scenes == null)
				this.scenes = new string[0];
			
			Array.Resize(ref this.scenes, this.scenes.Length+1);
			this.scenes[scenes.Length-1] = scene;
		}
	}
	
	public CoreLanguageTermAppearance CreateClone()
	{
		CoreLanguageTermAppearance appereance = new CoreLanguageTermAppearance();
		appereance.application = application;
		if (scenes != null) 
		{
			int appereanceScenesLength = scenes.Length;
			appereance.scenes = new string[appereanceScenesLength];
			for(int a = 0; a < appereanceScenesLength; a++) 
			{
				appereance.scenes[a] = scenes[a];
			}
		}
		
		return appereance;
	}
}
