/*
 * Builds the welcome infobox contents in Start: a layout block, a language button, a disabled
 * tutorial button, a toggle for showing the screen on startup, a hidden options menu and an OK
 * button. Clicking the language button hides the main content and the toggle, points the shared
 * options menu at the language entry and shows the menu. The menu closes again when a
 * language_changed event fires, or when Update sees that the shared current entry has moved to
 * another entry. Closing restores the hidden parts and refreshes the flag sprite. The startup
 * toggle flips a user preference and swaps between two sprites from the layout's element list.
 */
using UnityEngine;

public class CoreUIWelcomeInfoboxContent : CoreUIInfoboxContent
{

    public RectTransform vGroup;
    public RectTransform mainContent;

    private CoreUIOptionsMenuContent optionsMenu;
    private CoreUIOptionsButton showButton;
    private CoreUIOptionsButton languageButton;
    private CoreUIOptionsMenuEntry languageOptionsMenuEntry;

    public void Start()
    {
        Init();
        infobox.gameObject.name = "WelcomeInfoBox";

        infobox.titleTextSetter.SetTermText("core_welcome_screen");
        infobox.SetOptions(true, false, true, true, true, true, true, true);
        infobox.SetRelativePosition(0.1f, 0.1f, 0.9f, 0.9f);

        // Removed in Destroy with the same method; closing here also shows the flag of the newly
        // chosen language.
        CoreEventSystem.AddEventListener("language_changed", CloseOptionsMenu);

        CoreUILayoutInfoboxContent coreUILayoutInfoboxContent = CoreUISupplier.InstantiateObject<CoreUILayoutInfoboxContent>(CoreUILayout.coreUISceneLayoutInfoboxContent, vGroup, false);
        coreUILayoutInfoboxContent.isNotMainContent = true;

        languageButton = CoreUISupplier.InstantiateObject<CoreUIOptionsButton>(CoreUILayout.coreUIOptionsMenuButton, vGroup, false);
        languageButton.textSetter.SetTermText("core_options", "language");
        languageButton.callFunction = LanguageButtonClick;
        languageButton.image.sprite = CoreLanguage.GetFlag(CoreLanguage.actualLanguage.name);

        CoreUIOptionsButton tutorialButton = CoreUISupplier.InstantiateObject<CoreUIOptionsButton>(CoreUILayout.coreUIOptionsMenuButton, vGroup, false);
        tutorialButton.textSetter.SetTermText("core_options", "tutorial");
        tutorialButton.interactable = false;
        tutorialButton.image.sprite = CoreUILayout.uiElements[27];

        showButton = CoreUISupplier.InstantiateObject<CoreUIOptionsButton>(CoreUILayout.coreUIOptionsMenuButton, transform, false);
        showButton.textSetter.SetTermText("core_system", "show_screen_on_startup");
        showButton.callFunction = ShowWelcomeScreenClick;
        // Index 33 when the user has turned the welcome screen off, 34 otherwise;
        // ShowWelcomeScreenClick uses the same mapping.
        showButton.image.sprite = CoreUILayout.uiElements[CoreUIPrefs.dontShowWelcomeScreenByUser ? 33 : 34];

        optionsMenu = CoreUISupplier.InstantiateObject<CoreUIOptionsMenuContent>(CoreUILayout.coreUIOptionsMenuContent, transform, false);
        // Starts hidden; LanguageButtonClick shows it and CloseOptionsMenu hides it again.
        optionsMenu.gameObject.SetActive(false);

        infobox.AddTermTextButton("core_system", "ok", OKButtonClick, false, true);

        // Kept so Update can tell when the shared options menu has switched away from the language
        // entry.
        languageOptionsMenuEntry = CoreUIOptionsMenu.GetOptionsEntry("language");
    }

    public override void Destroy()
    {
        CoreEventSystem.RemoveEventListener("language_changed", CloseOptionsMenu, true);
    }

    public void Update()
    {
        if (optionsMenu.gameObject.activeSelf && CoreUIOptionsMenu.currentOptionsEntry != languageOptionsMenuEntry)
        {
            CloseOptionsMenu();
        }
    }

    private void CloseOptionsMenu()
    {
        optionsMenu.gameObject.SetActive(false);
        showButton.gameObject.SetActive(true);
        mainContent.gameObject.SetActive(true);
        languageButton.image.sprite = CoreLanguage.GetFlag(CoreLanguage.actualLanguage.name);
    }

    private void LanguageButtonClick()
    {
        showButton.gameObject.SetActive(false);
        mainContent.gameObject.SetActive(false);
        // Set before showing the menu; otherwise the check in Update would find a different entry
        // and close the menu on the next frame.
        CoreUIOptionsMenu.currentOptionsEntry = languageOptionsMenuEntry;
        optionsMenu.gameObject.SetActive(true);
        optionsMenu.UpdateContent();
    }

    private void ShowWelcomeScreenClick()
    {
        // With the preference true the sprite becomes index 33; with it false, 34.
        CoreUIPrefs.dontShowWelcomeScreenByUser = !CoreUIPrefs.dontShowWelcomeScreenByUser;
        showButton.image.sprite = CoreUILayout.uiElements[CoreUIPrefs.dontShowWelcomeScreenByUser ? 33 : 34];
    }

    private void OKButtonClick()
    {
        infobox.Close();
    }
}
