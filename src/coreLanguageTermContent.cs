/*
 * Holds one multilingual term: a title, an ordered set of paragraphs, and the list of applications
 * and scenes where the term appears, all read and written through XML serialization. Paragraph
 * getters take either a paragraph id, which a linear search turns into an array position, or the
 * position itself. Every miss is logged and returns an empty string, the TEXT type, the shared
 * empty paragraph or a new 1x1 texture instead of throwing. After loading, SortParagraphsByIndex
 * puts the paragraphs in their stored order, and PrepareForSaving writes each position back as the
 * index, so the two calls round-trip the order.
 */
using System;
using System.Xml.Serialization;
using UnityEngine;

public class CoreLanguageTermContent {
	#region Public Variables
	[XmlAttribute("name")]
	public string name;
	
	[XmlAttribute("title")]
	public string title;
	
	[XmlElementAttribute("Appearance")]
	public CoreLanguageTermAppearance[] appearances = new CoreLanguageTermAppearance[0];
	
	[XmlIgnore]
	public bool isCoreContent;
	
	/// <summary>
	/// Not serialized; it holds only what the last RecalculateNeedsEditing call worked out, so it
	/// is stale until that method runs.
	/// </summary>
	[XmlIgnore]
	public bool needsEditing;
	
	[XmlAttribute("titleNeedsEditing")]
	public bool titleNeedsEditing;
	
	[XmlAttribute("modified")]
	public string modified;
	
	[XmlAttribute("published")]
	public bool published;
	
	[XmlElementAttribute("Paragraph")]
	public CoreLanguageParagraph[] paragraphs = new CoreLanguageParagraph[0];
	#endregion

	#region Static Variables
	
	private static CoreLanguageTermContent _emptyContent;
	
	/// <summary>
	/// Built lazily and shared: every caller gets the same instance, so changing its fields changes
	/// the fallback content for all of them.
	/// </summary>
	public static CoreLanguageTermContent emptyContent {
		get {
			if (_emptyContent == null) _emptyContent = new CoreLanguageTermContent();
			return _emptyContent;
		}
	}

	/// <summary>
	/// Static scratch value used by the text getters; it is shared by all instances and means
	/// nothing outside a single getter call.
	/// </summary>
	private static string tmpText;
	#endregion

	#region Public Fucntions

	public bool RecalculateNeedsEditing () {
		needsEditing = false;
		if (paragraphs != null) {
			if (CoreLanguage.actualLanguage.name == CoreLanguage.ENGLISH) {  //check for #
				foreach (CoreLanguageParagraph paragraph in paragraphs) {
					if ((!string.IsNullOrEmpty (paragraph.text)) && (paragraph.text.StartsWith ("#"))) needsEditing = true;
				}
				if (!published) needsEditing = true;
			} else { 
				foreach (CoreLanguageParagraph paragraph in paragraphs) {
					if (paragraph.needsEditing) needsEditing = true;
				}
			}
		} else {
			if (CoreLanguage.actualLanguage.name == CoreLanguage.ENGLISH) {	
				if (!published) needsEditing = true;
			}
		}

		if (CoreLanguage.actualLanguage.name == CoreLanguage.ENGLISH) {	//check for #
			if ((!string.IsNullOrEmpty (title)) && (title.StartsWith ("#"))) needsEditing = true;
		} else {
			if (titleNeedsEditing) needsEditing = true;
		}
		return needsEditing;
	}
	
	/// <summary>
	/// Passing null as scene asks only whether the diorama appears at all; a non-null scene also
	/// has to be found in that appearance's scene list.
	/// </summary>
	public bool ContainsAppearance (string diorama, string scene = null) {
		if (appearances == null) return false;	// if there are no appearances

		foreach (CoreLanguageTermAppearance appearance in appearances) { //have to go through every appearance
			if (appearance.application == diorama) { //have to find the diorama we are looking for
				if (scene == null) return true; //if scene is null, we just want to know if diorama is used.
				else if (appearance.ContainsScene(scene)) return true; //but if scene is not null, we also want to know if the dioram is used in that particular scene
			}
		}
		return false;
	}

	/// <summary>
	/// Returns the first appearance whose application matches, or null; later entries for the same
	/// diorama are never returned.
	/// </summary>
	public CoreLanguageTermAppearance GetFirstApperiance (string diorama) {
		if (appearances == null) return null;
		foreach (CoreLanguageTermAppearance appearance in appearances) { //have to go through every appearance
			if (appearance.application == diorama) return appearance;
		}
		return null;
	}

	/// <summary>
	/// Adds the current scene to every appearance of the current application. If none exists yet,
	/// one new appearance holding just that scene is appended; a null array is first replaced by an
	/// empty one so the resize has something to grow.
	/// </summary>
	public void AddCurrentSceneToAppereances () {
		bool found = false;

		if (appearances == null) {
			appearances = new CoreLanguageTermAppearance[0];
		} else {
			foreach (CoreLanguageTermAppearance appearance in appearances) { //have to go through every appearance
				if (appearance.application == CoreBase.applicationName) {
					found = true;
					appearance.AddScene (CoreSceneManager.currentScene.sceneName);
				}
			}
		}
	
		if (!found) { //if there is no appearance for the actual diorama yet, we need to add it
			Array.Resize (ref appearances, appearances.Length +1);
			CoreLanguageTermAppearance appearance = new CoreLanguageTermAppearance();
			appearance.application = CoreBase.applicationName;
			appearance.scenes = new string[]{CoreSceneManager.currentScene.sceneName};
			appearances[appearances.Length-1] = appearance;
		} 
	}

	/// <summary>
	/// Each paragraph goes to the slot named by its index, so indices 2, 0, 1 reorder the array by
	/// index. An index of -1 or one at or past the length, for example 3 with three paragraphs,
	/// stops the sort, renumbers the paragraphs in their current order and leaves that order
	/// unchanged.
	/// </summary>
	public void SortParagraphsByIndex () {
		if (paragraphs != null) {
			CoreLanguageParagraph[] sortedParagraphs = new CoreLanguageParagraph[paragraphs.Length];
			foreach (CoreLanguageParagraph paragraph in paragraphs) {
				if (paragraph.index != -1 && paragraph.index < paragraphs.Length) {
					sortedParagraphs[paragraph.index] = paragraph;
				} else {
					Debugger.LogError ("Paragraph has wrong index (" + paragraph.index + "). sorting cancled.)", Debugger.DebugLevel.LOW);
					for (int i = 0; i < paragraphs.Length; i++) {
						paragraphs[i].index = i;
					}
					return;
				}
			}
			paragraphs = sortedParagraphs;
		}
	}
	
	/// <summary>
	/// Returns the first position whose id matches, or -1 if none matches or there are no
	/// paragraphs; -1 then fails CheckIfParagraphExists, so the id overloads fall back to their
	/// defaults.
	/// </summary>
	public int GetIndexByID (string id) {
		if (paragraphs != null) {
			for (int i = 0; i < paragraphs.Length; i++) {
				if (paragraphs[i].id == id) return i;
			}
		}
		Debugger.LogLow ("no entry found with id = '" + id + "' in languageContent '" + name + "'.");
		return -1;
	}
	
	/// <summary>
	/// The single range check behind every position-based getter; it accepts 0 up to Length - 1.
	/// </summary>
	private bool CheckIfParagraphExists (int paragraphIndex) {
		if (paragraphs == null) return false;
		if ((paragraphIndex < paragraphs.Length) && (paragraphIndex > -1)) return true;
		Debugger.LogLow ("LanguageTerm " + name + ", paragraphIndex " + paragraphIndex + " not found, paragraphs.Length = " + paragraphs.Length);
		return false;
	}
	
	public CoreLanguageParagraph GetParagraphAt (int paragraphIndex) {
		if (CheckIfParagraphExists (paragraphIndex)) return paragraphs [paragraphIndex];
		return CoreLanguageParagraph.emptyParagraph;
	}
	
	public CoreLanguageParagraph GetParagraphByID (string id) {
		return GetParagraphAt (GetIndexByID (id)); 
	}

	public CoreLanguageParagraphType GetParagraphType (string id) { return GetParagraphType (GetIndexByID (id));}
	public CoreLanguageParagraphType GetParagraphType (int paragraphIndex) { 
		if (CheckIfParagraphExists (paragraphIndex)) return paragraphs[paragraphIndex].type;
		Debugger.LogLow ("No paragraph found, returning type: TEXT");
		return CoreLanguageParagraphType.TEXT;
	}
	
	public string GetParagraphText (string id) { return GetParagraphText (GetIndexByID (id));}
	public string GetParagraphText (int paragraphIndex) {
		if (CheckIfParagraphExists (paragraphIndex)) {
			tmpText = paragraphs [paragraphIndex].text;
			if (tmpText == null) {
				Debugger.LogMedium ("Paragraph-type is null, returning ''");
				return "";
			}
			return tmpText;
		}
		Debugger.LogLow ( "No paragraph found, returning text: ''");
		return "";
	}
	
	public string GetParagraphUrl (string id) {return GetParagraphUrl (GetIndexByID (id));}
	public string GetParagraphUrl (int paragraphIndex) {
		if (CheckIfParagraphExists (paragraphIndex)) {
			tmpText = paragraphs [paragraphIndex].url;
			if (tmpText == null) {
				Debugger.LogMedium ("Paragraph-url is null, returning ''");
				return "";
			}
			return tmpText;
		}
		Debugger.LogLow ( "No paragraph found, returning url: ''");
		return "";
	}
	
	public string GetParagraphPath (string id) { return GetParagraphPath (GetIndexByID (id)); }
	public string GetParagraphPath (int paragraphIndex) {
		if (CheckIfParagraphExists (paragraphIndex)) {
			tmpText = paragraphs [paragraphIndex].path;
			if (tmpText == null) {
				Debugger.LogMedium ("Paragraph-path is null, returning ''");
				return "";
			}
			return tmpText;
		}
		Debugger.LogLow ( "No paragraph found, returning path: ''");
		return "";
	}
	
	public string GetParagraphEvent (string id) { return GetParagraphEvent (GetIndexByID (id)); }
	public string GetParagraphEvent (int paragraphIndex) {
		if (CheckIfParagraphExists (paragraphIndex)) {
			tmpText = paragraphs [paragraphIndex].eventName;
			if (tmpText == null) {
				Debugger.LogMedium ("Paragraph-eventName is null, returning ''");
				return "";
			}
			return tmpText;
		}
		Debugger.LogLow ( "No paragraph found, returning eventName: ''");
		return "";
	}
	
	public Texture2D GetParagraphPicture (string id) {	return GetParagraphPicture (GetIndexByID (id)); }
	/// <summary>
	/// A miss returns a fresh 1x1 texture each call rather than a shared one.
	/// </summary>
	public Texture2D GetParagraphPicture (int paragraphIndex) {
		if (CheckIfParagraphExists (paragraphIndex)) {
			return paragraphs[paragraphIndex].GetPicture ();
		}
		Debugger.LogLow ( "No paragraph found, returning empty picutre");
		return new Texture2D (1, 1);
	}
	
	/// <summary>
	/// Makes each stored index equal to its array position, so a saved term passes
	/// SortParagraphsByIndex unchanged when it is loaded again.
	/// </summary>
	public void PrepareForSaving () {
		if (paragraphs != null) {
			for (int i = 0; i < paragraphs.Length; i++) {
				paragraphs[i].index = i;
			}
		}
	}

	/// <summary>
	/// Deep copy. The shared empty paragraph is kept as the same object instead of being cloned, so
	/// identity checks against it still work on the clone. A null appearances array becomes an
	/// empty one, and null paragraphs leave the clone's default empty array.
	/// </summary>
	public CoreLanguageTermContent CreateClone () {
		CoreLanguageTermContent clone = new CoreLanguageTermContent();
		clone.name = name;
		clone.title = title;
		clone.titleNeedsEditing = titleNeedsEditing;
		clone.needsEditing = needsEditing;
		clone.modified = modified;
		clone.published = published;

		if (paragraphs != null) {
			clone.paragraphs = new CoreLanguageParagraph[paragraphs.Length];
			for (int p = 0; p < paragraphs.Length; p++) {
				clone.paragraphs[p] = (paragraphs[p] == CoreLanguageParagraph.emptyParagraph) ? CoreLanguageParagraph.emptyParagraph : paragraphs[p].CreateClone ();
			}
		}

		int numOfAppearances = (appearances == null) ? 0 : appearances.Length;
		clone.appearances = new CoreLanguageTermAppearance[numOfAppearances];
		for (int a = 0; a < numOfAppearances; a ++) {
			clone.appearances[a] = appearances[a].CreateClone ();
		}

		return clone;
	}
	#endregion
}
