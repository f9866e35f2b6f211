/*
 * Renders the children of CoreUIOptionsMenu.currentOptionsEntry as buttons. LateUpdate compares
 * the cached entry with the global one and rebuilds on change, so any code that sets the global
 * entry triggers a refresh. UpdateContent destroys the old buttons and extra content, then adds or
 * removes the back button depending on whether the entry has a parent. It then loads optional
 * extra content from a resource path and creates one button per child.
 */
using UnityEngine;

public class CoreUIOptionsMenuContent : CoreUIInfoboxContent {

    private CoreUIOptionsButton backButton;

    private GameObject extraContent;
    public GameObject contentContainer;

    private CoreUIOptionsMenuEntry currentOptionsEntry;
    /// <summary>
    /// Starts empty so the first UpdateContent has nothing to destroy.
    /// </summary>
    private CoreUIOptionsButton[] activeButtons = new CoreUIOptionsButton[0];

    public void LateUpdate() {
        if(currentOptionsEntry != CoreUIOptionsMenu.currentOptionsEntry) {
            UpdateContent();
        }
    }

    public void UpdateContent() {
        for(int i = 0; i < activeButtons.Length; i++) {
            Destroy(activeButtons[i].gameObject);
        }

        currentOptionsEntry = CoreUIOptionsMenu.currentOptionsEntry;

        if(extraContent != null) {
            Destroy(extraContent);
        }

        // The back button survives rebuilds while moving between nested levels; it is created when
        // leaving the root and destroyed on returning to an entry without a parent.
        if(backButton != null) {
            if(currentOptionsEntry.parent == null) {
                Destroy(backButton.gameObject); 
                backButton = null;
            }
        }else {
            if(currentOptionsEntry.parent != null) {
                GameObject newBackButton = Instantiate(CoreUILayout.coreUIOptionsMenuButton);
                // Parented to this object rather than contentContainer, so it sits outside the
                // child list.
                newBackButton.transform.SetParent(transform, true);
                backButton = newBackButton.GetComponent<CoreUIOptionsButton>();
                backButton.image.sprite = CoreUILayout.uiElements[32];
                backButton.textSetter.SetTermText("core_options", "back");
                backButton.callFunction = BackClick;
            }
        }

        // A null or empty path means no extra content.
        if(currentOptionsEntry.extraContentResourcePath != null && currentOptionsEntry.extraContentResourcePath.Length > 0) {
            GameObject newExtraContent = ResourceSupplier.LoadGameObject(currentOptionsEntry.extraContentResourcePath);
            if(newExtraContent != null) {
                extraContent = CoreUISupplier.InstantiateObject(newExtraContent, contentContainer.transform, false);
            }
        }

        CoreUIOptionsMenuEntry[] childs = currentOptionsEntry.GetChilds();
        activeButtons = new CoreUIOptionsButton[childs.Length];

        for(int i = 0; i < childs.Length; i++) {
            // Each new button reads its entry in its own Start, which runs after optionsEntry is
            // assigned below.
            CoreUIOptionsButton coreUIOptionsButton = CoreUISupplier.InstantiateObject<CoreUIOptionsButton>(CoreUILayout.coreUIOptionsMenuButton, contentContainer.transform, false);
            coreUIOptionsButton.optionsEntry = childs[i];
            activeButtons[i] = coreUIOptionsButton;
        }
    }

    /// <summary>
    /// Only sets the global entry; LateUpdate performs the rebuild.
    /// </summary>
    public void BackClick() {
        CoreUIOptionsMenu.currentOptionsEntry = currentOptionsEntry.parent;
    }
}
