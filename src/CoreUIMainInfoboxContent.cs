/*
 * Drives the main infobox, switching its body between a language-term view and the options menu.
 * Awake records the singleton and creates both child contents. Start then configures the infobox,
 * loads the current scene's term when the scene is a term link, and shows the term view. The
 * static languageTerm setter can load a term even while the infobox content is hidden, by enabling
 * it for the duration and restoring it afterward. _showingOptions records which view is visible,
 * and the panel's settings button reads it to decide which way to toggle.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class CoreUIMainInfoboxContent : CoreUIInfoboxContent {

    protected CoreUILanguageTermContent languageTermContent;

    protected CoreUIOptionsMenuContent optionsContent;

    private static CoreUIMainInfoboxContent _instance;

    public static CoreUIMainInfoboxContent instance {
        get {
            return _instance;
        }
    }

    protected bool _showingOptions;

    public bool showingOptions {
        get {
            return _showingOptions;
        }
    }

    public static CoreLanguageTerm languageTerm {
        get {
            return instance.languageTermContent.languageTerm;
        }

        set {
            if(instance != null) {
                // A missing infobox counts as active, so no toggling happens; otherwise the
                // previous active state is remembered and restored at the end.
                bool contentWasActive = instance.infobox != null ? instance.infobox.content.gameObject.activeSelf : true;
                if(!contentWasActive) {
                    instance.infobox.content.gameObject.SetActive(true);
                }
                // ShowLanguageTermContent sets the title from the old termID, because termID is
                // only assigned on the next line; the title is therefore set again below with the
                // new term name.
                instance.ShowLanguageTermContent();
                instance.languageTermContent.termID = value.name;
                instance.languageTermContent.ReloadTerm();
                if(instance.infobox) {
                    instance.infobox.titleTextSetter.SetTermText(value.name);
                }
                if(!contentWasActive) {
                    instance.infobox.content.gameObject.SetActive(false);
                }
            }
        }
    }

    public override void Destroy () {
        _instance = null;
    }

    public virtual void ShowLanguageTermContent() {
        optionsContent.gameObject.SetActive(false);
        languageTermContent.gameObject.SetActive(true);
        _showingOptions = false;
        infobox.titleTextSetter.SetTermText(languageTermContent.termID);

        infobox.SetOptions(false, true, true, false, false, false, true, true);
    }

    public virtual void ShowOptionsContent() {
        CoreUIOptionsMenu.currentOptionsEntry = CoreUIOptionsMenu.root;
        optionsContent.gameObject.SetActive(true);
        optionsContent.UpdateContent();
        // Moves the first Scrollbar handle found under the options content back to zero, so a
        // freshly opened menu does not keep an old scroll offset.
        optionsContent.GetComponentInChildren<Scrollbar>().handleRect.anchoredPosition = Vector2.zero;
        languageTermContent.gameObject.SetActive(false);
        _showingOptions = true;
        infobox.titleTextSetter.SetTermText("core_options");

        infobox.SetOptions(false, false, false, true, false, false, true, true);


        // Clears both the maximized and the minimized flag so the options open in the infobox's
        // normal state.
        if(infobox.maximized) {
            infobox.maximized = false;
        }

        if(infobox.minimized) {
            infobox.minimized = false;
        }
    }

    void Awake() {
        // Set in Awake, which runs before any Start, so the languageTerm setter called in Start
        // (here or elsewhere) finds the instance.
        _instance = this;

        languageTermContent = CoreUISupplier.InstantiateObject<CoreUILanguageTermContent>(CoreUILayout.coreUILanguageTermContent, transform, true);
        optionsContent = CoreUISupplier.InstantiateObject<CoreUIOptionsMenuContent>(CoreUILayout.coreUIOptionsMenuContent, transform, true);
    }

    protected virtual void Start() {
        Init();
        infobox.gameObject.name = "MainInfobox";
        infobox.SetOptions(false, true, true, false, false, false, true, true);
        infobox.minimizedPanelSwitchable = true;
        infobox.SetRelativePosition(0.66f, 0.0f, 1.0f, 0.85f);
        // Closing the infobox goes through CloseHook, which switches back to the term view.
        infobox.closeHook = CloseHook;

        if(CoreSceneManager.currentScene != null && CoreSceneManager.currentScene is CoreSceneTermLink) {
            languageTerm = (CoreSceneManager.currentScene as CoreSceneTermLink).term;
        }

        ShowLanguageTermContent();
    }

    private void CloseHook() {
        ShowLanguageTermContent();
    }
}
