/*
 * Builds a static tree of options-menu entries and holds the handlers they call. Init clears
 * optionEntries, creates root and makes it the current entry, then creates each entry with its own
 * id and its parent's id. GetOptionsEntry and RemoveOptionsEntry find entries in optionEntries by
 * uniqueId. Most handlers that open an infobox first call ShowLanguageTermContent on the main
 * infobox content, if one exists.
 */
using UnityEngine;
using System.Collections.Generic;
public class CoreUIOptionsMenu
{
    public static CoreUIOptionsMenuEntry root;
    public static List<CoreUIOptionsMenuEntry> optionEntries = new List<CoreUIOptionsMenuEntry>();


    /// <summary>
    /// Init sets this to root, and the reset handler moves it up to its parent.
    /// </summary>
    private static CoreUIOptionsMenuEntry _currentOptionsEntry=null;



    // - accessors -

    public static CoreUIOptionsMenuEntry currentOptionsEntry
    {
        set { _currentOptionsEntry = value; }
        get { return _currentOptionsEntry; }
    }


    // - functions -

    public static void Init()
	{
		// Clearing first lets Init run again without keeping entries from an earlier run.
		optionEntries.Clear();

        root = new CoreUIOptionsMenuEntry("root", null);
        currentOptionsEntry = root;

        // One variable is reused for every entry, so each block of assignments configures only the
        // entry just created. Parent ids such as "share", "system", "settings" and "language"
        // match the uniqueIds of entries created here.
        CoreUIOptionsMenuEntry channelEntry = null;

        channelEntry = new CoreUIOptionsMenuEntry("sound", "root");
        channelEntry.termId = "core_options";
        channelEntry.paragraphId = "sound";
        channelEntry.callFunction = SoundCallFunction;
        // A getter is used instead of a fixed icon, so the icon shows the mute state at the moment
        // it is asked for.
        channelEntry.getIconFunction = GetSoundIcon;

        channelEntry = new CoreUIOptionsMenuEntry("layout", "root");
        channelEntry.termId = "core_options";
        channelEntry.paragraphId = "layout";
        channelEntry.callFunction = LayoutCallFunction;
        // Icons are taken from CoreUILayout.uiElements by fixed index. The highest index used is
        // 30, so the list needs at least 31 items.
        channelEntry.icon = CoreUILayout.uiElements[25];

        channelEntry = new CoreUIOptionsMenuEntry("share", "root");
        channelEntry.termId = "core_options";
        channelEntry.paragraphId = "share";
        channelEntry.icon = CoreUILayout.uiElements[28];

        channelEntry = new CoreUIOptionsMenuEntry("language", "root");
        channelEntry.termId = "core_options";
        channelEntry.paragraphId = "language";
        channelEntry.getIconFunction = GetLanguageIcon;

        channelEntry = new CoreUIOptionsMenuEntry("tutorial", "root");
        channelEntry.termId = "core_options";
        channelEntry.paragraphId = "tutorial";
        channelEntry.callFunction = TutorialCallFunction;
        channelEntry.icon = CoreUILayout.uiElements[27];
        // This entry is marked deactivated, and its handler is empty.
        channelEntry.deactivated = true;

        channelEntry = new CoreUIOptionsMenuEntry("news", "root");
        channelEntry.termId = "core_options";
        channelEntry.paragraphId = "news";
        channelEntry.callFunction = NewsCallFunction;
        channelEntry.icon = CoreUILayout.uiElements[30];

        // The update entry exists only when CoreBase.isStandalone is true.
        if (CoreBase.isStandalone)
        {
            channelEntry = new CoreUIOptionsMenuEntry("update", "root");
            channelEntry.termId = "core_system";
            channelEntry.paragraphId = "update";
            channelEntry.callFunction = UpdateCallFunction;
            channelEntry.icon = CoreUILayout.uiElements[22];
        }


        channelEntry = new CoreUIOptionsMenuEntry("system", "root");
        channelEntry.termId = "core_options";
        channelEntry.paragraphId = "system";
        channelEntry.icon = CoreUILayout.uiElements[16];

        channelEntry = new CoreUIOptionsMenuEntry("about", "root");
        channelEntry.termId = "core_options";
        channelEntry.extraContentResourcePath = "CoreUIAboutInfoboxContent";
        channelEntry.paragraphId = "about";
        channelEntry.icon = CoreUILayout.uiElements[26];

        channelEntry = new CoreUIOptionsMenuEntry("mail", "share");
        channelEntry.termId = "core_options";
        channelEntry.paragraphId = "mail";
        channelEntry.icon = CoreUILayout.uiElements[29];
        channelEntry.callFunction = MailCallFunction;

        channelEntry = new CoreUIOptionsMenuEntry("settings", "system");
        channelEntry.termId = "core_options";
        channelEntry.paragraphId = "settings";
        channelEntry.icon = CoreUILayout.uiElements[16];

        channelEntry = new CoreUIOptionsMenuEntry("version_info", "system");
        channelEntry.termId = "core_options";
        channelEntry.paragraphId = "version_info";
        channelEntry.extraContentResourcePath = "CoreUIVersionsInfoboxContent";
        channelEntry.icon = CoreUILayout.uiElements[26];

        channelEntry = new CoreUIOptionsMenuEntry("reset", "settings");
        channelEntry.termId = "core_options";
        channelEntry.paragraphId = "reset";
        channelEntry.callFunction = ResetSettingsCallFunction;
        channelEntry.icon = CoreUILayout.uiElements[22];

        // Adds one child of "language" for each known language, with uniqueId "language_" plus the
        // name (for example "en" gives "language_en"). The name is stored in dataObject;
        // LanguageCallFunction treats its argument's ToString as a language name.
        if (CoreLanguage.languages != null)
        {
            foreach (CoreLanguage language in CoreLanguage.languages)
            {
                channelEntry = new CoreUIOptionsMenuEntry("language_" + language.name, "language");
                channelEntry.text = language.nativeName;
                channelEntry.icon = CoreLanguage.GetFlag(language.name);
                channelEntry.dataObject = language.name;
                channelEntry.callFunction = LanguageCallFunction;
            }
        }



    }

    /// <summary>
    /// A linear search that returns the first entry whose uniqueId matches according to
    /// StringSupplier.CheckStringsEqual, or null.
    /// </summary>
    public static CoreUIOptionsMenuEntry GetOptionsEntry(string uniqueId)
    {
        if(optionEntries!=null)
        {
            foreach(CoreUIOptionsMenuEntry entry in optionEntries)
            {
                if(StringSupplier.CheckStringsEqual(uniqueId,entry.uniqueId))
                {
                    return entry;
                }
            }
        }
        return null;
    }

    public static void RemoveOptionsEntry(string uniqueId)
    {
        // Removes only the first match. The break is required because changing a List during
        // foreach makes the enumerator throw on the next step.
        foreach (CoreUIOptionsMenuEntry entry in optionEntries)
        {
            if (StringSupplier.CheckStringsEqual(uniqueId, entry.uniqueId))
            {
                optionEntries.Remove(entry);

                break;
            }
        }
    }

    private static Sprite GetSoundIcon()
    {
        // Returns icon 23 when sound is muted and 24 otherwise.
        return CoreBasePrefs.soundMuted ? CoreUILayout.uiElements[23] : CoreUILayout.uiElements[24];
    }

    private static Sprite GetLanguageIcon()
    {
        return CoreLanguage.GetFlag (CoreLanguage.actualLanguage.name);
    }


    private static void SoundCallFunction(object o)
    {
        CoreBasePrefs.soundMuted = !CoreBasePrefs.soundMuted;
    }

    private static void LayoutCallFunction(object o)
    {
        if(CoreUIMainInfoboxContent.instance!=null)
        {
            CoreUIMainInfoboxContent.instance.ShowLanguageTermContent();
        }

        CoreUIInfoboxManager.CreateLayoutInfobox();
    }

    private static void TutorialCallFunction(object o)
    {
    }

    private static void NewsCallFunction(object o)
    {

        if (CoreUIMainInfoboxContent.instance != null)
        {
            CoreUIMainInfoboxContent.instance.ShowLanguageTermContent();
        }

        CoreUIInfoboxManager.CreateNewsInfobox();
    }

    private static void UpdateCallFunction(object o)
    {
        if (CoreUIMainInfoboxContent.instance != null)
        {
            CoreUIMainInfoboxContent.instance.ShowLanguageTermContent();
        }

        CoreUpdateManager.CheckForUpdates(true);

    }

    private static void MailCallFunction(object o)
    {

        if (CoreUIMainInfoboxContent.instance != null)
        {
            CoreUIMainInfoboxContent.instance.ShowLanguageTermContent();
        }


        CoreUIInfoboxManager.CreateMailInfobox();
    }

    private static void ResetSettingsCallFunction(object o)
    {
        // Deletes every PlayerPrefs key, not only the UI ones, before resetting the layout and
        // moving the current entry up one level.
        PlayerPrefs.DeleteAll();

        CoreUILayout.Reset();

        currentOptionsEntry = currentOptionsEntry.parent;
    }


    private static void LanguageCallFunction(object o)
    {
        // The language is switched before terms are reloaded, and "language_changed" is dispatched
        // last, so listeners see the reloaded texts.
        CoreLanguage.SetActualLanguage(o.ToString());
        if (CoreUIMainInfoboxContent.instance != null)
        {
            CoreUIMainInfoboxContent.instance.ShowLanguageTermContent();
        }
        CoreUITextSetter.ReloadAllTerms();
        CoreLanguageTermUser.ReloadAllTerms();
        CoreEventSystem.DispatchEvent("language_changed");
    }
}
