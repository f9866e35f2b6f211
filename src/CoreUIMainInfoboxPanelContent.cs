/*
 * Click handlers for the main control panel. Reset dispatches a restart-scene event. Play/pause
 * flips the global paused flag, and fast-forward follows the pointer state. Settings asks the main
 * infobox to toggle between its options and term views, and scene selection opens a new selection
 * infobox. UpdateButtons keeps paired buttons consistent with global state: play shows only while
 * paused, pause only while running, and the show/hide marker buttons follow the marker display
 * type.
 */
using UnityEngine;
using UnityEngine.UI;

public class CoreUIMainInfoboxPanelContent : CoreUIInfoboxContent {

    public Button resetButton;
    public Button playButton;

    public Button pauseButton;

    public Button settingsButton;

    public Button showMarkerButton;

    public Button hideMarkerButton;

    public Button fastForwardButton;

    public Button sceneSelectionButton;

	public void ResetButtonClick() {
        CoreEventSystem.DispatchEvent(new CoreSceneEvent("CoreSceneEvent_restartScene"));
    }

    public void PlayPauseButtonClick() {
        // The flag is flipped before UpdateButtons and the event dispatch, so both see the new
        // value.
        CoreBasePrefs.applicationPaused = !CoreBasePrefs.applicationPaused;
        UpdateButtons();
        CoreEventSystem.DispatchEvent("playPause");
    }

    public void SettingsButtonClick() {
        if(CoreUIMainInfoboxContent.instance != null) {
            if(CoreUIMainInfoboxContent.instance.showingOptions) {
                CoreUIMainInfoboxContent.instance.ShowLanguageTermContent();
            }else {
                CoreUIMainInfoboxContent.instance.ShowOptionsContent();
            }
        }
    }

    /// <summary>
    /// True on pointer down and false on release, so fast-forward lasts only while the button is
    /// held.
    /// </summary>
    public void FastForwardButtonPointer(bool pointerDown) {
        CoreBasePrefs.fastForward = pointerDown;
    }

	public void ShowHideMarkerButtonClick() {
		// Only NONE and ALL toggle; any other display type is left unchanged, and UpdateButtons
		// then hides both marker buttons.
		switch(CoreMarker.displayType) {
		case CoreMarkerDisplayType.NONE:
			CoreMarker.displayType = CoreMarkerDisplayType.ALL;
			break;
		case CoreMarkerDisplayType.ALL:
			CoreMarker.displayType = CoreMarkerDisplayType.NONE;
			break;
		}

        UpdateButtons();
    }

    public void SceneSelectionButtonClick() {
        CoreUIInfoboxManager.CreateSceneSelectionInfobox();
    }

    private void UpdateButtons() {
        playButton.gameObject.SetActive(CoreBasePrefs.applicationPaused);
        pauseButton.gameObject.SetActive(!CoreBasePrefs.applicationPaused);
		showMarkerButton.gameObject.SetActive(CoreMarker.displayType == CoreMarkerDisplayType.NONE);
		hideMarkerButton.gameObject.SetActive(CoreMarker.displayType == CoreMarkerDisplayType.ALL);
    }

    public void Start() {
        Init();
        UpdateButtons();
    }
}
