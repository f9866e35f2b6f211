/*
 * Provides a scene link whose title comes from a language term looked up by ID. The link registers
 * itself as a term user on construction and loads the term on first access of the term property.
 */
using UnityEngine;

/// <summary>
/// Describes a link to a scene.
/// </summary>
public class CoreSceneTermLink : CoreSceneLink, ICoreLanguageTermUser {
	public string termID;
	private CoreLanguageTerm _term;

	public CoreSceneTermLink(string sceneName, string termID, string stateName = null, Texture2D thumbnail = null) : base(sceneName, "title", stateName, thumbnail) {
		this.termID = termID;
		CoreLanguageTermUser.AddLanguageTermUser (this);
	}

	public CoreLanguageTerm term {
		get {
			if (_term == null)
				ReloadTerm();
			return _term;
		}
	}

	public void ReloadTerm() {
		bool origAutoAddingValue = CoreLanguage.autoAddAppereancesToTerms;
		// Automatic appearance recording is switched off only for this lookup, and the previous
		// setting is restored afterwards.
		CoreLanguage.autoAddAppereancesToTerms = false;
		_term = CoreLanguage.GetLanguageTerm (termID);
		CoreLanguage.autoAddAppereancesToTerms = origAutoAddingValue;
	}
}
