/*
 * Loads localized text from XML resources into a set of languages, selects the active one and
 * resolves terms by id with a fallback language. StaticInit reads its settings through reflection
 * from a CoreLanguageData class, deserializes each listed resource, merges languages with the same
 * name and keeps the fallback-only language apart from the selectable list. It then orders the
 * languages by a separate name list, and Init links each term back to its language, sorts
 * paragraphs and assigns a flag. SetActualLanguage switches the active language, saves the choice
 * in PlayerPrefs and reloads every term user. GetLanguageTerm searches the active language, then
 * the fallback, and returns the shared empty term when neither has the id.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
using System.Xml.Serialization;

/// <summary>
/// Root element for XML files holding several languages, each Language element becoming one array
/// entry; used for importing and for CreateDioramaDump.
/// </summary>
public class CoreLanguageContainer
{
	[XmlElement ("Language")]
	public CoreLanguage[] languages;
}

public class CoreLanguage 
{
	public const string moduleName = "CoreLanguage";
	public const string moduleVersion = "3.0 beta 1";
	
	/// <summary>
	/// These ids are compared with the XML name attribute, the CoreLanguageData settings and the
	/// cases in GetFlag.
	/// </summary>
	public const string
		ENGLISH = "english",
		GERMAN = "german",
		GREEK = "greek",
		ITALIAN = "italian",
		SPANISH = "spanish",
		FRENCH = "french",
		DUTCH = "dutch",
		UKRAINIAN = "ukrainian",
		POLISH = "polish",
		HUNGARIAN = "hungarian",
		ROMANIAN = "romanian",
		ARABIC = "arabic",
		RUSSIAN = "russian",
		TURKISH = "turkish",
		UNIVERSAL = "universal"
	;

	//	------------------------------------

	//too add language to the project, add it to Cores CoreLanguageData, not here
	public static CoreLanguage[] languages;
	[XmlAttribute ("name")]
	public string name;
	[XmlAttribute ("nativeName")]
	public string nativeName;
	[XmlElement ("Term")]
	public CoreLanguageTerm[] terms = new CoreLanguageTerm[0];

	/// <summary>
	/// Set by RecalculateNeedsEditing when any term reports needing edits; not written to XML.
	/// </summary>
	[XmlIgnore]
	public bool needsEditing;
	 //	------------------------------------
	
	public static CoreLanguage actualLanguage;
	[XmlIgnore]
	public Sprite flagIcon;
	
	public static bool autoAddAppereancesToTerms; //fills in the others terms, that arent the general terms, of xml files so that languages can be alterated via the core language editor "arguments". when the editor isnt used, this isnt needed and increases loading times

	/// <summary>
	/// Filled in StaticInit only by a loaded language that is the fallback name but not in
	/// supportedLanguages, and further such languages merge into it. A fallback that is also
	/// supported joins the normal list instead, so this stays null and later becomes emptyLanguage.
	/// </summary>
	private static CoreLanguage fallbackLanguage;
	private static CoreLanguage _emptyLanguage;
	/// <summary>
	/// Lazily created shared language with no terms, used as the active language when nothing loads
	/// and as fallback when none is set; Init runs once so its terms array is empty rather than
	/// null.
	/// </summary>
	public static CoreLanguage emptyLanguage
	{
		get 
		{
			if (_emptyLanguage == null) 
			{
				_emptyLanguage = new CoreLanguage ();
				_emptyLanguage.Init ();
			}
			return _emptyLanguage;
		}
	}

	public static Sprite[] flags = null;
	/// <summary>
	/// Maps a language id to a fixed index into flags: the cases run alphabetically by id with
	/// Dutch last at index 13, so the sprite array needs at least 14 entries. UNIVERSAL, null and
	/// unknown ids match no case and return null.
	/// </summary>
	public static Sprite GetFlag(string languageName)
	{
		// Loading flags happens inside StaticInit, so asking for a flag first triggers the whole
		// language load.
		if (!initialized) StaticInit ();

		Sprite result = null;
		switch(languageName)
		{ 	
			case ARABIC:
				result = flags [0];
				break;
			case ENGLISH:
				result = flags [1];
				break;
			case FRENCH:
				result = flags [2];
				break;
			case GERMAN:
				result = flags [3];
				break;
			case GREEK:
				result = flags [4];
				break;
			case HUNGARIAN:
				result = flags [5];
				break;
			case ITALIAN:
				result = flags [6];
				break;
			case POLISH:
				result = flags [7];
				break;
			case ROMANIAN:
				result = flags [8];
				break;
			case RUSSIAN:
				result = flags [9];
				break;
			case SPANISH:
				result = flags [10];
				break;
			case TURKISH:
				result = flags [11];
				break;
			case UKRAINIAN:
				result = flags [12];
				break;
			case DUTCH:
				result = flags [13];
				break;
		}
		return result;
	}

	//	------------------------------------
	
	public static bool isRightToLeft;

	//	------------------------------------
	///languages will be initialized, even if no terms were loaded.
	private static bool initialized = false;
	public static void StaticInit()
	{
		if (!initialized) 
		{
			// Set before any work because Init, called further down, reaches GetFlag, which would
			// otherwise re-enter this method.
			initialized = true;

			CoreModuleManager.AddModuleVersion (moduleName, moduleVersion);
			// The four static fields read here are the settings CoreLanguageRegistrar writes into
			// the CoreLanguageData file.
			Type dataFile = ClassSupplier.GetClass ("CoreLanguageData");
			string[] supportedLanguages = ClassSupplier.GetStaticFieldOfClass (dataFile, "supportedLanguages", null) as string[];
			string startLanguage = ClassSupplier.GetStaticFieldOfClass (dataFile, "startLanguage", null) as string;
			string fallbackLanguage = ClassSupplier.GetStaticFieldOfClass (dataFile, "fallbackLanguage", null) as string;
			string[] resourcesToImport = ClassSupplier.GetStaticFieldOfClass (dataFile, "resourcesToImport", null) as string[];

			// The order-and-name file is itself a language: its first term's first content holds
			// one paragraph per language, with uid as the language id and text as the native name,
			// and paragraph order gives the display order.
			string source = ResourceSupplier.LoadText ("CoreLanguageOrderAndNameData");
			CoreLanguage everyLanguage = XMLSupplier.DeserializeObject<CoreLanguage>(source, true);
			CoreLanguageParagraph[] languageNames = everyLanguage.terms[0].contents[0].paragraphs;

			// Loaded before the languages are initialized, since Init reads flags through GetFlag.
			flags = Resources.LoadAll<Sprite> ("CoreLanguageFlags");
			
			List<CoreLanguage> destinationLanguages = new List<CoreLanguage> ();
			for (int i = 0; i < resourcesToImport.Length; i++) 
			{
				string languageDataFile = ResourceSupplier.LoadText (resourcesToImport [i]);
				if(languageDataFile == null) continue;
				CoreLanguageContainer languageContainer = XMLSupplier.DeserializeObject<CoreLanguageContainer>(languageDataFile, true);

				if (languageContainer == null || languageContainer.languages == null) continue;

				for (int n = 0; n < languageContainer.languages.Length; n++) 
				{
					CoreLanguage lang = languageContainer.languages[n];


					// Languages that are neither supported nor the fallback are dropped.
					if(Array.IndexOf(supportedLanguages, lang.name) == -1 && lang.name != fallbackLanguage) continue;

					// A language name seen again in a later resource merges its terms into the
					// first copy, so english from two resources becomes one language holding both
					// term sets.
					bool found = false;
					foreach (CoreLanguage destLanguage in destinationLanguages) 
					{
						if(destLanguage.name == lang.name)
						{
							destLanguage.MergeWith(lang);
							found = true;
							break;
						}
					}
					if(!found) 
					{
						// Reaching here unsupported means the name is the fallback; it is kept out
						// of destinationLanguages so it can never be selected.
						if (Array.IndexOf(supportedLanguages, lang.name) == -1) 
						{
							if(CoreLanguage.fallbackLanguage != null)	CoreLanguage.fallbackLanguage.MergeWith(lang);
							else CoreLanguage.fallbackLanguage = lang;
						} 
						else
						{
							destinationLanguages.Add(lang);
						}
					}
				}
			}
			// For each name paragraph in order, the matching language gets its native name and
			// moves to sortedLanguages; removal is followed by break so the foreach never
			// continues over the modified list.
			List<CoreLanguage> sortedLanguages = new List<CoreLanguage>();
			for (int d = 0; d < languageNames.Length; d++) 
			{
				CoreLanguageParagraph languageName = languageNames[d];
				foreach (CoreLanguage language in destinationLanguages) 
				{
					if(language.name == languageName.id) 
					{
						language.nativeName = languageName.text;
						if(language.name == ARABIC)
						{
							language.nativeName = RTL.GetText(language.nativeName);
						}
						sortedLanguages.Add(language);
						destinationLanguages.Remove(language);
						break;
					}
				}
			}
			// Languages missing from the name list keep their load order after the named ones.
			foreach (CoreLanguage language in destinationLanguages) 
			{
				sortedLanguages.Add(language);
			}
			
			languages = sortedLanguages.ToArray();
			// Init runs after all merges so every term, including merged ones, points back to the
			// final language object.
			foreach (CoreLanguage language in languages)
			{
				language.Init();
			}
			
			// The loop above only initialized selectable languages, so a separate fallback needs
			// its own Init.
			if (CoreLanguage.fallbackLanguage == null) 
			{
				CoreLanguage.fallbackLanguage = CoreLanguage.emptyLanguage;
			} 
			else if (Array.IndexOf(languages, CoreLanguage.fallbackLanguage) == -1) 
			{
				CoreLanguage.fallbackLanguage.Init();
			}
			
			if (languages.Length > 0)
			{
				// Selection order: the saved choice, then startLanguage, then the first sorted
				// language; the first call that finds a match refreshes texts and saves the name.
				string langName = PlayerPrefs.GetString ("CoreLanguage_selectedLanguage", null);
				if (SetActualLanguage (langName) == null && SetActualLanguage (startLanguage) == null) SetActualLanguage (languages [0].name);
			} else 
			{
				actualLanguage = emptyLanguage;
				Debug.LogWarning("No languages loaded");
			}
			

		}
	}
	
	/// <summary>
	/// Exact name match only; null, empty or unknown names return null and leave the active
	/// language unchanged. Right-to-left is switched on for Arabic alone.
	/// </summary>
	public static CoreLanguage SetActualLanguage(string languageName)
	{
		if(String.IsNullOrEmpty(languageName))
			return null;

		foreach(CoreLanguage language in languages) 
		{
			if(language.name == languageName) 
			{
				CoreLanguage.actualLanguage = language;

				isRightToLeft = actualLanguage.name == ARABIC;
				CoreLanguage.RefreshAllTexts();
				
				PlayerPrefs.SetString("CoreLanguage_selectedLanguage", CoreLanguage.actualLanguage.name);
				return language;
			}
		}
		return null;
	}
	
	public static void RefreshAllTexts()
	{
		CoreLanguageTermUser.ReloadAllTerms();
	}

	/// <summary>
	/// GetLanguageTerm never returns null, so a missing id yields the empty term's title rather
	/// than an exception.
	/// </summary>
	public static string GetLanguageTermTitle(string termID)
	{
		CoreLanguageTerm term = GetLanguageTerm(termID);
		return term.title;
	}
	public static string GetLanguageTermParagraph(string termID, int paragraphIndex)
	{
		CoreLanguageTerm term = GetLanguageTerm(termID);
		return term.GetParagraphText(paragraphIndex);
	} 
	public static string GetLanguageTermParagraph(string termID, string paragraphID)
	{
		CoreLanguageTerm term = GetLanguageTerm(termID);
		return term.GetParagraphText(paragraphID);
	}
	
	/// <summary>
	/// Resolves a term in the active language, then in the fallback, comparing against the shared
	/// emptyTerm to detect a miss; when autoAddAppereancesToTerms is on, a found non-core term also
	/// has the current application and scene recorded on it in every language.
	/// </summary>
	public static CoreLanguageTerm GetLanguageTerm(string termID)
	{
		if(string.IsNullOrEmpty(termID))
		{
			Debugger.LogHigh("cant find LanguageTerm because termID is "+(termID == null? "null" : "''")+"; returning empty term");
			
			return CoreLanguageTerm.emptyTerm;
		}
		
		CoreLanguageTerm result = CoreLanguage.actualLanguage.GetTerm(termID);
		if(result == CoreLanguageTerm.emptyTerm)
		{
			if(CoreLanguage.actualLanguage != CoreLanguage.fallbackLanguage)
				result = CoreLanguage.fallbackLanguage.GetTerm(termID);
			
			if(result == CoreLanguageTerm.emptyTerm)
			{
				Debugger.LogLow("LanguageTerm '"+termID+"' not found");
			}
		}
		
		if(CoreLanguage.autoAddAppereancesToTerms)
		{
			if(!result.isCoreTerm && result != CoreLanguageTerm.emptyTerm)
			{
				foreach(CoreLanguage lang in CoreLanguage.languages)
				{
					CoreLanguageTerm term = lang.GetTerm(termID);
					term.IdentifySceneRelatedContent();
					term.sceneRelatedContent.AddCurrentSceneToAppereances();
				}
				Debugger.LogMedium("Added "+
									"Apperance '"+
									CoreBase.applicationName+ 
									"', '"+
									CoreSceneManager.currentScene.sceneName+
									"' to term '"+ 
									result.name+
									"'.");
			}
		}
		
		return result;
	}
	
	public static void PrepareLanguagesForSaving()
	{
		foreach (CoreLanguage language in languages) 
		{
			language.PrepareForSaving();
		}
	}
	
	/// <summary>
	/// Serializes the selectable languages, after preparing them, into one container and copies the
	/// XML to the clipboard; a fallback kept outside the list is not included.
	/// </summary>
	public static void CreateDioramaDump()
	{
		CoreLanguage.PrepareLanguagesForSaving();
		ClipboardSupplier.CopyToClipboard(XMLSupplier.SerializeObject(new CoreLanguageContainer(){languages = languages}));
	}
	
	/// <summary>
	/// Needs to run after loading and merging: it restores an empty terms array, sets each term's
	/// language back-reference, sorts paragraphs and assigns the flag.
	/// </summary>
	public void Init()
	{
		if (terms == null) terms = new CoreLanguageTerm[0];
		
		for(int t = 0; t < terms.Length; t ++)
		{
			terms[t].language = this;
		}
		SortParagraphsByIndex ();
		flagIcon = GetFlag(name);
	}
	public void SortParagraphsByIndex()
	{
		if (terms != null)
		{
			foreach (CoreLanguageTerm term in terms)
			{
					term.SortParagraphsByIndex();
			}
		}
	}
	
	/// <summary>
	/// Every term is visited without stopping at the first match, so each term's own flag is
	/// recalculated.
	/// </summary>
	public bool RecalculateNeedsEditing()
	{
		this.needsEditing = false;
		if (terms != null) {
			foreach (CoreLanguageTerm term in terms) {
				if (term.RecalculateNeedsEditing ())
					this.needsEditing = true;
			}
		}
		return this.needsEditing;
	}
	
	/// <summary>
	/// Returns the first term with the name, so with duplicates from MergeWith the earliest loaded
	/// wins; each lookup also re-picks the term's scene content.
	/// </summary>
	public CoreLanguageTerm GetTerm(string xmlID)
	{
		if (terms != null) 
		{
			foreach (CoreLanguageTerm term in terms) 
			{
				if (term.name == xmlID) 
				{
					term.IdentifySceneRelatedContent ();
					return term;
				}
			}	
		} 
		return CoreLanguageTerm.emptyTerm;
	}
	
	public void PrepareForSaving()
	{
		if (terms != null) 
		{
			for(int t = 0; t < terms.Length; t ++)
			{
				terms[t].PrepareForSaving();
			}
		}
	}

	/// <summary>
	/// Appends all incoming terms after the existing ones without replacing any; duplicates are
	/// only warned about. A null terms array on the argument is replaced with an empty one, and
	/// back-references are left for Init.
	/// </summary>
	public void MergeWith(CoreLanguage language)
	{
		if (terms == null) terms = new CoreLanguageTerm[0];
		if (language.terms == null) language.terms = new CoreLanguageTerm[0];
		List<CoreLanguageTerm> mergedTerms = new List<CoreLanguageTerm>(terms);
		foreach (CoreLanguageTerm term in language.terms) 
		{
			for(int i = 0; i < terms.Length; i ++)
			{
				if (terms[i].name == term.name)
				{
					Debugger.LogWarningLow("Merging Languages " + this.name+" > Term with id = \""+term.name+"\" already exists. still adding but may not be found");
				}
			}
			mergedTerms.Add(term);
		}
		this.terms = mergedTerms.ToArray ();
	}
}

public class CoreLanguageParagraph
{
	/// <summary>
	/// Shared lazily created paragraph with default values.
	/// </summary>
	private static CoreLanguageParagraph _emptyParagraph;
	
	public static CoreLanguageParagraph emptyParagraph 
	{
		get 
		{
			if (CoreLanguageParagraph._emptyParagraph == null) 
			{
				CoreLanguageParagraph._emptyParagraph = new CoreLanguageParagraph();
			}
			return CoreLanguageParagraph._emptyParagraph;
		}
	}
	[XmlAttribute ("ind")]
	public int index = -1;
	[XmlAttribute ("uid")]
	public string id;
	[XmlAttribute ("type")]
	public CoreLanguageParagraphType type;
	[XmlAttribute ("text")]
	public string text;
	[XmlAttribute ("path")]
	public string path;
	[XmlAttribute ("url")]
	public string url;
	[XmlAttribute ("event")]
	public string eventName;
	[XmlAttribute ("needsEditing")]
	public bool needsEditing;

	[XmlIgnore]
	public object referenceObject;

	/// <summary>
	/// Private, so XmlSerializer skips it; it is filled only by ReloadPicture or
	/// SetExternalPicture.
	/// </summary>
	private Texture2D picture;
	
	/// <summary>
	/// Paragraphs of other types return null even if a picture was assigned.
	/// </summary>
	public Texture2D GetPicture ()
	{
		if (type == CoreLanguageParagraphType.PICTURE 
			|| type == CoreLanguageParagraphType.EVENT_ICON) 
		{
			return picture;
		}
		return null;
	}

	/// <summary>
	/// With reloadPicture true the given texture is replaced by one loaded from path, for picture
	/// and event icon types only.
	/// </summary>
	public void SetExternalPicture(string path, Texture2D picture, bool reloadPicture)
	{
		this.path = path;
		this.picture = picture; 
		if(reloadPicture)ReloadPicture();
	}
	
	public void ReloadPicture()
	{
		if(type == CoreLanguageParagraphType.PICTURE 
			|| type == CoreLanguageParagraphType.EVENT_ICON)
			picture = ResourceSupplier.LoadResource (path, typeof(Texture2D)) as Texture2D;
	}
	
	/// <summary>
	/// Copies every serialized field plus referenceObject, but not the picture, so the clone starts
	/// with none; RestoreFromClone likewise leaves the picture as it was.
	/// </summary>
	public CoreLanguageParagraph CreateClone()
	{
		return new CoreLanguageParagraph()
			{
				id = this.id,
				type = this.type,
				text = this.text,
				url = this.url,
				path = this.path,
				eventName = this.eventName,
				referenceObject = this.referenceObject,
				needsEditing = this.needsEditing,
				index = this.index
			};
	}
	
	public void RestoreFromClone(CoreLanguageParagraph clone)
	{
		this.id = clone.id;
		this.type = clone.type;
		this.text = clone.text;
		this.url = clone.url;
		this.path = clone.path;
		this.eventName = clone.eventName;
		this.referenceObject = clone.referenceObject;
		this.needsEditing = clone.needsEditing;
		this.index = clone.index;
	}
}
