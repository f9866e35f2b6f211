/*
 * Keeps a static list of open infoboxes, and the list order sets how they stack under the single
 * manager object: the last entry is drawn on top and is the only one without a selector. Add,
 * Remove and Select change the list and then call SortInfoboxes. That method reparents, stretches
 * and reorders every entry, and places one shared privilege background just below the last
 * privileged infobox. Awake must run before any sort, because sorting uses instance.transform;
 * Awake also subscribes to the news and version events. The factory methods build an infobox frame
 * from a prefab and fill it with content, reusing the news, update or layout content when one is
 * already alive.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class CoreUIInfoboxManager : CoreUIObject
{
    /// <summary>
    /// Shared background image, created on demand and destroyed once no listed infobox is
    /// privileged.
    /// </summary>
    public static Image privilegeInstance;
    public static CoreUIInfoboxManager instance;

    /// <summary>
    /// Order matters: index 0 becomes the bottom sibling and the last index the topmost, selected
    /// infobox.
    /// </summary>
    public static List<CoreUIInfobox> infoboxes = new List<CoreUIInfobox>();

    public static void AddInfobox(CoreUIInfobox infobox) {
        infoboxes.Add(infobox);
        SortInfoboxes();
    }
    public static void RemoveInfobox(CoreUIInfobox infobox) {
        infoboxes.Remove(infobox);
        SortInfoboxes();
    }
    /// <summary>
    /// Moving the infobox to the end of the list makes it the topmost one after sorting.
    /// </summary>
    public static void SelectInfobox(CoreUIInfobox infobox) {
        infoboxes.Remove(infobox);
        infoboxes.Add(infobox);
        SortInfoboxes();
    }
    /// <summary>
    /// Only empties the list; the infobox objects and privilegeInstance are not destroyed here.
    /// </summary>
    public static void Reset() {
        infoboxes.Clear();
    }
    public static void SortInfoboxes()
    {
        // Outside play mode nothing is reparented or reordered.
        if (!Application.isPlaying)
        {
            return;
        }

        int privilegeIndex = -1;
        for(int i=0; i<infoboxes.Count; i++)
        {
            CoreUIInfobox infobox = infoboxes[i];
            infobox.transform.SetParent(instance.transform, true);
            // Zero offsets make each rect fill its anchors inside the manager; the sibling index
            // then follows the list index.
            infobox.rectTransform.offsetMin = Vector2.zero;
            infobox.rectTransform.offsetMax = Vector2.zero;
            infobox.transform.SetSiblingIndex(i);
                
            // Every infobox except the last shows its selector.
            infobox.ShowSelector(i < infoboxes.Count - 1);
            if(infobox.privilege)
            {
                // When several infoboxes are privileged, the last one in the list wins.
                privilegeIndex = i;
            }
        }

        if(privilegeIndex != -1)
        {
            if(privilegeInstance == null)
            {
                privilegeInstance = CoreUISupplier.InstantiateObject<Image>(CoreUILayout.coreUIPrivilegeBackground, instance.transform, true);
            }
            // Taking the infobox's index pushes that infobox one place up, so the background sits
            // just below it. Example: with three infoboxes and index 1 privileged, the siblings
            // become 0, background, 1, 2.
            privilegeInstance.transform.SetSiblingIndex(privilegeIndex);
        }
        else
        {
            if(privilegeInstance != null)
            {
                Destroy(privilegeInstance.gameObject);
                // Set to null at once so the next sort that finds a privileged infobox creates a
                // fresh image.
                privilegeInstance = null;
            }
        }
    }

    protected override void OnDestroy()
    {
        // Clears the static list so its entries do not outlive this manager.
        Reset();
        instance = null;
        base.OnDestroy();
    }

    void Awake()
    {
        CoreEventSystem.AddEventListener("coreBase_newNews", EventCreateNewsInfobox);
        CoreEventSystem.AddEventListener("coreBase_newVersion", EventCreateUpdateInfobox);
        // SortInfoboxes needs this to be set before any infobox is added.
        instance = this;
    }

    void EventCreateNewsInfobox(CoreEvent e)
    {
        CreateNewsInfobox();
    }

    void EventCreateUpdateInfobox(CoreEvent e)
    {
        CreateUpdateInfobox();
    }








    // FACTORY METHODS -->

    public static CoreUIInfobox CreateInfobox()
    {
        // Created without a parent; SortInfoboxes moves registered infoboxes under the manager.
        GameObject go = Instantiate(CoreUILayout.coreUIInfobox);
        return go.GetComponent<CoreUIInfobox>();
    }

    public static T CreateContentInfobox<T>(GameObject contentGO) where T:Component
    {
        CoreUIInfobox infobox = CreateInfobox();
        // The content goes into the frame's content area, and Init is called at once when it is
        // infobox content, so callers can use the result right away.
        T result = CoreUISupplier.InstantiateObject<T>(contentGO, infobox.content, true);
        if (result is CoreUIInfoboxContent)
        {
            (result as CoreUIInfoboxContent).Init();
        }
        return result;
    }

    public static void CreateMainInfobox()
    {
        CoreUIMainInfoboxContent content = CreateContentInfobox<CoreUIMainInfoboxContent>(CoreUILayout.coreUIMainInfoboxContent);
        // Relies on content.infobox being usable immediately after creation.
        CoreUISupplier.InstantiateObject(CoreUILayout.coreUIMainInfoboxPanelContent, content.infobox.panel, true);
    }

    public static CoreUIUpdateInfoboxContent CreateUpdateInfobox()
    {
        // Only one update content lives at a time; a second call returns the existing one instead
        // of opening another.
        if(CoreUIUpdateInfoboxContent.instance != null)
        {
            return CoreUIUpdateInfoboxContent.instance;
        }
        return CreateContentInfobox<CoreUIUpdateInfoboxContent>(CoreUILayout.coreUIUpdateInfoboxContent);
    }

    public static CoreUINewsInfoboxContent CreateNewsInfobox()
    {
        if (CoreUINewsInfoboxContent.instance != null)
        {
            return CoreUINewsInfoboxContent.instance;
        }
        return CreateContentInfobox<CoreUINewsInfoboxContent>(CoreUILayout.coreUINewsInfoboxContent);
    }

    public static CoreUIQuitInfoboxContent CreateQuitInfobox()
    {
        return CreateContentInfobox<CoreUIQuitInfoboxContent>(CoreUILayout.coreUIQuitInfoboxContent);
    }

    public static CoreUIWelcomeInfoboxContent CreateWelcomeInfobox()
    {
        return CreateContentInfobox<CoreUIWelcomeInfoboxContent>(CoreUILayout.coreUIWelcomeInfoboxContent);
    }

    public static CoreUIMailInfoboxContent CreateMailInfobox()
    {
        return CreateContentInfobox<CoreUIMailInfoboxContent>(CoreUILayout.coreUIMailInfoboxContent);
    }

    public static CoreUISceneSelectionInfoboxContent CreateSceneSelectionInfobox()
    {
        return CreateContentInfobox<CoreUISceneSelectionInfoboxContent>(CoreUILayout.coreUISceneSelectionInfoboxContent);
    }

    public static CoreUILayoutInfoboxContent CreateLayoutInfobox()
    {
        if (CoreUILayoutInfoboxContent.instance != null)
        {
            return CoreUILayoutInfoboxContent.instance;
        }
        return CreateContentInfobox<CoreUILayoutInfoboxContent>(CoreUILayout.coreUISceneLayoutInfoboxContent);
    }

    public void OpenSceneSelectionInfobox()
    {
        CreateSceneSelectionInfobox();
    }

    // <-- FACTORY METHODS
}
