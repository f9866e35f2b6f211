/*
 * A term holds a title and several contents, each meant for particular applications and scenes,
 * and sceneRelatedContent caches the one in use. IdentifySceneRelatedContent makes that choice;
 * CoreLanguage.GetTerm calls it on every lookup, and every paragraph getter reads only from the
 * cached content. Core terms take their first content; other terms take the content listing the
 * current application and scene, then one named default, then the first. RecalculateNeedsEditing
 * pushes an editing flag from the title down to contents or gathers it up from them, and
 * CreateClone with RestoreFromClone gives an editable copy that can be written back.
 */
using System;
using System.Xml.Serialization;

public class CoreLanguageTerm
{
	/// <summary>
	/// Shared sentinel returned when a term is not found; callers detect a miss by reference
	/// comparison.
	/// </summary>
	private static CoreLanguageTerm _emptyTerm;
	
	public static CoreLanguageTerm emptyTerm 
	{
		get 
		{
			if (CoreLanguageTerm._emptyTerm == null) 
			{
				CoreLanguageTerm._emptyTerm = new CoreLanguageTerm();
			}
			return CoreLanguageTerm._emptyTerm;
		}
	}

	[XmlAttribute ("name")]
	public string name;
	[XmlAttribute ("title")]
	public string title;

	[XmlIgnore]
	public bool isCoreTerm;
	[XmlIgnore]
	public bool needsEditing;
	[XmlIgnore]
	public CoreLanguage language;
	

	[XmlAttribute ("titleNeedsEditing")]
	public bool titleNeedsEditing;
	[XmlElement ("Content")]
	public CoreLanguageTermContent[] contents = new CoreLanguageTermContent[0];
	
	//	------------------------------------
	 //the correct content deppending where the term is used in the scene
	[XmlIgnore]
	public CoreLanguageTermContent sceneRelatedContent = CoreLanguageTermContent.emptyContent;

	//	------------------------------------
		
	public bool RecalculateNeedsEditing()
	{
		this.needsEditing = false;

		if (titleNeedsEditing || (CoreLanguage.actualLanguage.name == CoreLanguage.ENGLISH && !string.IsNullOrEmpty(title) && title.StartsWith ("#"))) 
		{
			needsEditing = true;
			foreach (CoreLanguageTermContent content in contents) 
			{
				content.needsEditing = true;
			}
		} 
		else 
		{
			// Otherwise each content decides for itself and every one is visited, so all content
			// flags are refreshed.
			foreach (CoreLanguageTermContent content in contents) 
			{
				if (content.RecalculateNeedsEditing ())
					this.needsEditing = true;
			}
		}
		return this.needsEditing;
	}

	//	------------------------------------
	
	public void IdentifySceneRelatedContent()
	{
		if(isCoreTerm)
		{
			
			if(contents.Length > 0)
			{
				this.sceneRelatedContent = contents[0];
				this.sceneRelatedContent.isCoreContent = true;
			}else
			{
				this.sceneRelatedContent = CoreLanguageTermContent.emptyContent;
				Debugger.LogMedium("Core-term has no content; sceneRelatedContent set to emptyContent");
			}
		}else
		{
			// Returns emptyContent when neither an appearance nor a default content matches; the
			// term then falls back to its first content, or keeps emptyContent when it has none.
			this.sceneRelatedContent = GetContent(CoreBase.applicationName, CoreSceneManager.currentScene.sceneName);	
			if(this.sceneRelatedContent == CoreLanguageTermContent.emptyContent) 
			{
				if(contents.Length > 0) 
				{
					
					this.sceneRelatedContent = contents[0];
				}else
				{
					Debugger.LogMedium("sceneRelatedContent set to emptyContent");
				}
			}
		}
	}

	//	------------------------------------
	public CoreLanguageTermContent GetContent(string name)
	{
		// Returns null when no content has this name, unlike the scene overload, which returns
		// emptyContent.
		foreach (CoreLanguageTermContent content in contents) 
		{
			if (content.name == name) return content;
		}
		return null;
	}
	/// <summary>
	/// The first content whose appearances include the pair wins, so content order decides between
	/// overlapping matches.
	/// </summary>
	public CoreLanguageTermContent GetContent(string diorama, string scene)
	{
		foreach (CoreLanguageTermContent content in contents) 
		{
			if(content.ContainsAppearance(diorama, scene))
				return content;
		}
		foreach (CoreLanguageTermContent content in contents) 
		{
			if(content.name == "default")
			{
				Debugger.LogHigh("No content found of term '"+name+"' for diorama '"+diorama+"', scene '"+scene+"'; returning default Content");
					return content;
			}
		}
		
		Debugger.LogMedium("No content found of term '"+name+"' for diorama '"+diorama+"', scene '"+scene+"'; returning emptyContent");
		return CoreLanguageTermContent.emptyContent;
	}
	
	//	------------------------------------

	public void SortParagraphsByIndex()
	{
		foreach (CoreLanguageTermContent content in contents) 
		{
			content.SortParagraphsByIndex();
		}
	}
	
	//	------------------------------------

	public CoreLanguageParagraphType GetParagraphType(string id)
	{	
		// These getters answer for the content last chosen by IdentifySceneRelatedContent, or
		// emptyContent if it never ran.
		return sceneRelatedContent.GetParagraphType(id);
	}
	public CoreLanguageParagraphType GetParagraphType(int paragraphIndex)
	{
		return sceneRelatedContent.GetParagraphType(paragraphIndex);
	}
	
	public string GetParagraphText(string id)
	{		
		return sceneRelatedContent.GetParagraphText(id);
	}
	public string GetParagraphText(int paragraphIndex)
	{
		return sceneRelatedContent.GetParagraphText(paragraphIndex);
	}
	
	public string GetParagraphUrl(string id)
	{		
		return sceneRelatedContent.GetParagraphUrl(id);
	}
	public string GetParagraphUrl(int paragraphIndex)
	{
		return sceneRelatedContent.GetParagraphUrl(paragraphIndex);
	}
	
	public string GetParagraphPath(string id)
	{		
		return sceneRelatedContent.GetParagraphPath(id);
	}
	public string GetParagraphPath(int paragraphIndex)
	{
		return sceneRelatedContent.GetParagraphPath(paragraphIndex);
	}
	
	public string GetParagraphEvent(string id)
	{		
		return sceneRelatedContent.GetParagraphEvent(id);
	}
	public string GetParagraphEvent(int paragraphIndex)
	{
		return sceneRelatedContent.GetParagraphEvent(paragraphIndex);
	}
	
	public UnityEngine.Texture2D GetParagraphPicture(string id)
	{		
		return sceneRelatedContent.GetParagraphPicture(id);
	}
	public UnityEngine.Texture2D GetParagraphPicture(int paragraphIndex)
	{
		return sceneRelatedContent.GetParagraphPicture(paragraphIndex);
	}
	//	------------------------------------
	
	public string[] GetContentNames()
	{
		// Names follow the order of contents, so an index here addresses the same content in the
		// array.
		int contentLength = contents.Length;
		
		string[] result = new string[contentLength];
		
		for(int n = 0; n < contentLength; n ++)
		{
			result[n] = contents[n].name;
		}
		
		return result;
	}
	
	public void PrepareForSaving()
	{
		if(contents != null) 
		{
			for(int c = 0; c < contents.Length; c ++)
			{
				contents[c].PrepareForSaving();
			}
		}
	}

	//	------------------------------------

	public CoreLanguageTerm CreateClone()
	{
		Debugger.LogLow("creating clone");
		CoreLanguageTerm clone = new CoreLanguageTerm();	
		clone.name = name;
		clone.title = title;
		clone.isCoreTerm = isCoreTerm;
		clone.needsEditing = needsEditing;
		clone.titleNeedsEditing = titleNeedsEditing;
		
		// Shared emptyContent entries stay shared; every other content is deep-copied through its
		// own CreateClone.
		int contentCount = contents.Length;
		clone.contents = new CoreLanguageTermContent[contentCount];
		for (int c = 0; c < contentCount; c++) 
		{
			clone.contents[c]  = (contents[c] == CoreLanguageTermContent.emptyContent? CoreLanguageTermContent.emptyContent : contents[c].CreateClone());
		}
		
		if(sceneRelatedContent != CoreLanguageTermContent.emptyContent)
		{
			// The chosen content is found by position so the clone points at its own copy; if it
			// is not in the array the clone keeps emptyContent. The language back-reference is not
			// copied.
			int sceneContentIndex = Array.IndexOf(contents, sceneRelatedContent);
			if(sceneContentIndex != -1)
				clone.sceneRelatedContent = clone.contents[sceneContentIndex];
		}
		
		return clone;
	}
	
	public void RestoreFromClone(CoreLanguageTerm clone)
	{
		Debugger.LogLow("restoring from clone");
		this.name = clone.name;
		this.title = clone.title;
		this.isCoreTerm = clone.isCoreTerm;
		this.needsEditing = clone.needsEditing;
		this.titleNeedsEditing = clone.titleNeedsEditing;
		// The clone's contents array is taken as is, not copied, and the scene content is chosen
		// again because the old cached content may not belong to the new array.
		this.contents = clone.contents;
		
		IdentifySceneRelatedContent();
	}
}
