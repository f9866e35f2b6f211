/*
 * Sets a UI Text from either plain text or a language term's title or paragraph, chosen by ID or
 * index. It applies the layout font size and, for right-to-left languages, converts the text and
 * mirrors left alignments. Every started setter is kept in the static allSetter list, so a
 * language change can reload terms or refresh text everywhere, and ReloadAllTerms first prunes
 * entries whose textField is null. Term-related setters go through ReloadTerm, which fetches the
 * text and then calls UpdateText, while the other setters call UpdateText directly.
 */
using UnityEngine.UI;
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Used instead of UnityEngine.UI.Text to allow loading of terms from a CoreLanguage asset.
/// </summary>
public class CoreUITextSetter : MonoBehaviour, ICoreLanguageTermUser {

	public bool useLayoutScaler;
	public int layoutScalerIndex;

	public Text textField;
	public InputField inputField;
	public RectTransform rectTransform;

	public bool useOriginalText;

	public bool isInputText;
	/// <summary>
	/// Last measured pixel width; it sets the right-to-left line length and lets Update detect
	/// resizes.
	/// </summary>
	private float width;
	private float newWidth;

	/// <summary>
	/// Alignment restored when not rendering right-to-left; Update keeps it in sync while in
	/// left-to-right mode.
	/// </summary>
	private TextAnchor origAlignment;
	private bool origAlignmentEstimated;

	[SerializeField]
	private bool _useLanguageTerm;
	[SerializeField]
	private string _termID;
	[SerializeField]
	private bool _useLanguageTermTitle;
	[SerializeField]
	private int _languageTermParagraphIndex;
	[SerializeField]
    private string _languageTermParagraphID;
    [SerializeField]
	private string _text;
	public string languageTermText;

	public float _sizeMulti = 1;
	[SerializeField]
	private bool _convertRTLText = true;
	[SerializeField]
	private bool _useWidthForRTL = true;

	[SerializeField]
	private bool _useLanguageTermParagraphID = true;

	public float sizeMulti {
		get {
			return _sizeMulti;
		}
		set {
			_sizeMulti = value;
			UpdateText();
		}
	}

	public static List<CoreUITextSetter> allSetter = new List<CoreUITextSetter>();

	/// <summary>
	/// Rebuilds the list with only the entries whose textField is not null, dropping setters whose
	/// Text is gone.
	/// </summary>
	private static void RemoveUnusedSetter() {
		List<CoreUITextSetter> tmpSetter = new List<CoreUITextSetter>();
		for (int i = 0; i < allSetter.Count; i++)
		{
			if (allSetter[i].textField != null)
				tmpSetter.Add(allSetter[i]);
		}
		allSetter = tmpSetter;
	}

	public static void UpdateAllSetter() {
		for (int i = 0; i < allSetter.Count; i++)
			allSetter[i].UpdateText();
	}

	public static void ReloadAllTerms() {
		RemoveUnusedSetter();
		for (int i = 0; i < allSetter.Count; i++)
			allSetter[i].ReloadTerm();
	}

	public void SetNormalText(string text) {
		_useLanguageTerm = false;
		this.text = text;
	}

	public void SetTermText(string termID) {
		_useLanguageTerm = true;
		_useLanguageTermTitle = true;
		_termID = termID;
		ReloadTerm ();
	}

	public void SetTermText(string termID, int paragraphIndex) {
		_useLanguageTerm = true;
		// The paragraph-by-index mode needs both the title and paragraph ID flags cleared, because
		// ReloadTerm checks those first.
		_useLanguageTermTitle = false;
        _useLanguageTermParagraphID = false;
		_termID = termID;
		_languageTermParagraphIndex = paragraphIndex;
		ReloadTerm ();
	}

    public void SetTermText(string termID, string paragraphID){
        _useLanguageTerm = true;
        _useLanguageTermTitle = false;
        _useLanguageTermParagraphID = true;
        _termID = termID;
        _languageTermParagraphID = paragraphID;
        ReloadTerm();
    }

	public bool convertRTLText {
		get {
			return _convertRTLText;
		}
		set {
			_convertRTLText = value;
			UpdateText();
		}
	}

	public bool useWidthForRTL {
		get {
			return _useWidthForRTL;
		}
		set {
			_useWidthForRTL = value;
			UpdateText();
		}
	}

	public bool useLanguageTerm {
		get {
			return _useLanguageTerm;
		}
		set {
			_useLanguageTerm = value;
			UpdateText();
		}
	}

	public string termID {
		get {
			return _termID;
		}
		set {
			// The term is reloaded only on a real change, but the text is refreshed either way.
			if (_termID != value)
			{
				_termID = value;
				ReloadTerm();
			}
			UpdateText();
		}
	}

	public bool useLanguageTermTitle {
		get {
			return _useLanguageTermTitle;
		}
		set {
			_useLanguageTermTitle = value;
			ReloadTerm ();
		}
	}

    public bool useLanguageTermParagraphID{
        get{
            return _useLanguageTermParagraphID;
        }
        set{
            _useLanguageTermParagraphID = value; 
            ReloadTerm();
        }
    }

	public int languageTermParagraphIndex {
		get {
			return _languageTermParagraphIndex;
		}
		set {
			_languageTermParagraphIndex = value;
			ReloadTerm ();
		}
	}

    public string languageTermParagraphID{
        get{
            return _languageTermParagraphID;
        }
        set{
            _languageTermParagraphID = value;
            ReloadTerm();
        }
    }

	public string text {
		get {
			return _text;
		}
		set {
			_text = value;
			UpdateText ();
		}
	}

	public void Awake() {
		if (textField == null)
			textField = GetComponent<Text> ();
		// The alignment is recorded before any right-to-left mirroring, and the estimated flag
		// permits UpdateText to restore it.
		origAlignment = textField.alignment;
		origAlignmentEstimated = true;
	}

	public void Start() {
		// The width must be known before the first ReloadTerm, because right-to-left conversion
		// uses it.
		width = RectTransformUtility.PixelAdjustRect (rectTransform, textField.canvas).width;
		if (!allSetter.Contains(this))
			allSetter.Add (this);
		ReloadTerm ();
	}

	public void OnDestroy() {
		if (allSetter.Contains(this))
			allSetter.Remove (this);
	}

	public void Update() {
		// Right-to-left line breaks depend on width, so a resize re-renders the text; in
		// left-to-right mode, alignment changes made elsewhere are kept as the original.
		if (CoreLanguage.isRightToLeft) {
			newWidth = RectTransformUtility.PixelAdjustRect (rectTransform, textField.canvas).width;
			if (newWidth != width) {
				width = newWidth;
				UpdateText();
			}
		} else
			origAlignment = textField.alignment;
	}

	public void ReloadTerm() {
		// Terms are fetched only in play mode, and the title takes precedence over the paragraph
		// ID, which takes precedence over the paragraph index.
		if (Application.isPlaying && _useLanguageTerm) {
            if (_useLanguageTermTitle)
                languageTermText = CoreLanguage.GetLanguageTermTitle(termID);
            else if (_useLanguageTermParagraphID)
                languageTermText = CoreLanguage.GetLanguageTermParagraph(termID, _languageTermParagraphID);
            else
                languageTermText = CoreLanguage.GetLanguageTermParagraph(termID, _languageTermParagraphIndex);
		}
		UpdateText ();
	}

	public void UpdateText() {
        if (textField == null)
            return;

		// Outside play mode the base size is 10, and the int cast truncates: a base of 14 with a
		// multiplier of 1.25 gives 17.
		float fontSize = 10;
		if (Application.isPlaying)
			fontSize = useLayoutScaler ? CoreUILayout.GetScaledTextSize(layoutScalerIndex) : CoreUILayout.textSize;
		if (textField.fontSize != (int)(fontSize * _sizeMulti))
			textField.fontSize = (int)(fontSize * _sizeMulti);
        
		string textToSet = (_useLanguageTerm) ? languageTermText : _text;
		
		if (textToSet == null) {
			textToSet = string.Empty;
			Debug.Log ("error " + termID);
		}

		// Empty term text shows a placeholder such as "[termID]", "[p paragraphID]" or "[termID:
		// p2]".
		if (_useLanguageTerm && textToSet == string.Empty) {
			if (_useLanguageTermTitle)
				textToSet = "[" + _termID + "]";
            else if (_useLanguageTermParagraphID)
                textToSet = "[p " + _languageTermParagraphID + "]";
			else
				textToSet = "[" + _termID + ": p" + _languageTermParagraphIndex + "]";
		}

		if (CoreLanguage.isRightToLeft && Application.isPlaying && convertRTLText && !isInputText && _useLanguageTerm) {
			// The width value passed to RTL.GetText is the width over half the scaled font size:
			// 300 pixels at size 20 gives 30. It is 0 when useWidthForRTL is off.
			string setText = RTL.GetText(textToSet, true, false, (_useWidthForRTL ? (int)(width / (_sizeMulti * fontSize * 0.5f)) : 0), true);
			if (setText.StartsWith("\n"))
				setText = setText.Substring(1);
			SetText(setText);
			
			// Only left alignments are mirrored to the right; the others stay as they are.
			if (origAlignment == TextAnchor.UpperLeft)
				textField.alignment = TextAnchor.UpperRight;
			else if (origAlignment == TextAnchor.MiddleLeft)
				textField.alignment = TextAnchor.MiddleRight;
			else if (origAlignment == TextAnchor.LowerLeft)
				textField.alignment = TextAnchor.LowerRight;
		} else {
			SetText(textToSet);

			if (textField.alignment != origAlignment && origAlignmentEstimated) {
				Debug.Log(origAlignment + " " + textField.alignment);
				textField.alignment = origAlignment;
			}
		}
	}

	private void SetText(string text) {
		// This skips only the text; the font size and alignment have already been applied.
		if (useOriginalText)
			return;

		// In play mode an input field's text is never written here.
		if (isInputText) {
			if (!Application.isPlaying && textField.text != text)
				textField.text = text;
		} else if (textField.text != text)
			textField.text = text;
	}
}
