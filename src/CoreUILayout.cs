/*
 * Holds CoreUI's shared layout settings: prefab getters that load from Resources on every read,
 * the UI sprites, animation durations and the layout and text sizes. Each size comes from a base
 * size and a user size between 0 and 1, read from PlayerPrefs. UpdateSizes recomputes both sizes
 * and pushes them to every layout setter, text setter and layout. Reset deletes the saved user
 * sizes and goes back to the defaults through the same path. CreateLinkButton makes a clickable
 * text link from the term text prefab.
 */
using UnityEngine;
using UnityEngine.UI;

public static class CoreUILayout
{
    // - prefabs (Resources, by the name of the field; loaded when read, so that the prefabs, whose
    //   components read the durations below, can be registered before the first read) -

    public static GameObject coreUIInfobox { get { return Load("CoreUIInfobox"); } }
    public static GameObject coreUIMainInfoboxContent { get { return Load("CoreUIMainInfoboxContent"); } }
    public static GameObject coreUIMainInfoboxPanelContent { get { return Load("CoreUIMainInfoboxPanelContent"); } }
    public static GameObject coreUIUpdateInfoboxContent { get { return Load("CoreUIUpdateInfoboxContent"); } }
    public static GameObject coreUINewsInfoboxContent { get { return Load("CoreUINewsInfoboxContent"); } }
    public static GameObject coreUIQuitInfoboxContent { get { return Load("CoreUIQuitInfoboxContent"); } }
    public static GameObject coreUIWelcomeInfoboxContent { get { return Load("CoreUIWelcomeInfoboxContent"); } }
    public static GameObject coreUIMailInfoboxContent { get { return Load("CoreUIMailInfoboxContent"); } }
    public static GameObject coreUISceneSelectionInfoboxContent { get { return Load("CoreUISceneSelectionInfoboxContent"); } }
    public static GameObject coreUISceneLayoutInfoboxContent { get { return Load("CoreUISceneLayoutInfoboxContent"); } }
    public static GameObject coreUILanguageTermContent { get { return Load("CoreUILanguageTermContent"); } }
    public static GameObject coreUIOptionsMenuContent { get { return Load("CoreUIOptionsMenuContent"); } }
    public static GameObject coreUIOptionsMenuButton { get { return Load("CoreUIOptionsMenuButton"); } }
    public static GameObject coreUITermText { get { return Load("CoreUITermText"); } }
    public static GameObject coreUITermHeadline { get { return Load("CoreUITermHeadline"); } }
    public static GameObject coreUITermListElement { get { return Load("CoreUITermListElement"); } }
    public static GameObject coreUITermPicture { get { return Load("CoreUITermPicture"); } }
    public static GameObject coreUIMarker { get { return Load("CoreUIMarker"); } }
    public static GameObject coreUIPrivilegeBackground { get { return Load("CoreUIPrivilegeBackground"); } }
    public static GameObject coreUITextButton { get { return Load("CoreUITextButton"); } }
    public static GameObject coreUITextButtonHighlighted { get { return Load("CoreUITextButtonHighlighted"); } }

    /// <summary>
    /// Unlike the prefab getters, the sprites are loaded only once, when the class's static fields
    /// are first set up.
    /// </summary>
    public static Sprite[] uiElements = Resources.LoadAll<Sprite>("CoreUIElements");

    // - durations -

    public static float openingDuration = 0.3f;
    public static float hidingDuration = 0.3f;
    public static float closingDuration = 0.3f;
    public static float infoboxTransitionDuration = 0.3f;
    public static float cursorBlinkRate = 0.85f;

    // - sizes -

    private const float baseLayoutSize = 10f;
    private const float baseTextSize = 20f;
    private const float defaultUserSize = 0.5f;

    /// <summary>
    /// These are the keys that Reset deletes, so both places have to use the same spelling.
    /// </summary>
    public static float userTouchSize = PlayerPrefs.GetFloat("coreUILayouot_layoutSize", defaultUserSize);
    public static float userFontSize = PlayerPrefs.GetFloat("coreUILayouot_textSize", defaultUserSize);
    /// <summary>
    /// Static initialisers run in the order they are written, so the user sizes are read before
    /// they are used here. Placed above them, layoutSize would use 0 and become 5 instead of 10.
    /// </summary>
    public static float layoutSize = ScaledSize(baseLayoutSize, userTouchSize);
    public static float textSize = ScaledSize(baseTextSize, userFontSize);

    private static GameObject Load(string name)
    {
        return ResourceSupplier.LoadGameObject(name);
    }

    // the user's size, from 0 to 1 on its scrollbar, takes the base size from half to twice its value
    private static float ScaledSize(float baseSize, float userSize)
    {
        // Examples for the base layout size of 10: 0 gives 10 × 2^-1 = 5, the default 0.5 gives
        // 10, 0.75 gives 10 × √2 ≈ 14.1, and 1 gives 20.
        return baseSize * Mathf.Pow(2f, userSize * 2f - 1f);
    }

    public static float GetScaledLayoutSize(int index)
    {
        // Index n gives n + 1 times the size: at layoutSize 10, index 0 gives 10 and index 2 gives
        // 30.
        return layoutSize * (index + 1);
    }

    public static float GetScaledTextSize(int index)
    {
        return textSize * (index + 1);
    }

    public static void UpdateSizes()
    {
        layoutSize = ScaledSize(baseLayoutSize, userTouchSize);
        textSize = ScaledSize(baseTextSize, userFontSize);
        // The sizes are set before the setters run, so the setters read the new values; the
        // layouts are refreshed only after every setter has applied them.
        CoreUILayoutSetter.UpdateAllSetter();
        CoreUITextSetter.UpdateAllSetter();
        CoreUIObject.RefreshAllLayouts();
    }

    public static void Reset()
    {
        // Deleting the keys, not only resetting the fields, means the next start also reads the
        // defaults.
        PlayerPrefs.DeleteKey("coreUILayouot_textSize");
        PlayerPrefs.DeleteKey("coreUILayouot_layoutSize");
        userTouchSize = defaultUserSize;
        userFontSize = defaultUserSize;
        UpdateSizes();
    }

    public static CoreUILinkButton CreateLinkButton(string text, string url, RectTransform parent)
    {
        CoreUITextSetter textSetter = CoreUISupplier.InstantiateObject<CoreUITextSetter>(coreUITermText, parent, false);
        // The link button goes on the same object as the text and gets its text setter before
        // SetLink, which sets the shown text. The Button added after it sends each click to
        // ButtonClick.
        CoreUILinkButton linkButton = textSetter.gameObject.AddComponent<CoreUILinkButton>();
        linkButton.textSetter = textSetter;
        linkButton.SetLink(text, url);
        textSetter.gameObject.AddComponent<Button>().onClick.AddListener(linkButton.ButtonClick);
        return linkButton;
    }
}
