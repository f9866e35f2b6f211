/*
 * Quit confirmation: Start configures the infobox and adds Yes, which calls Application.Quit, and
 * No, which closes it. The static instance is set in Start and cleared in OnDestroy.
 */
using UnityEngine;

public class CoreUIQuitInfoboxContent : CoreUIInfoboxContent {

	public static CoreUIQuitInfoboxContent instance;

    public void Start() {
        Init();
		instance = this;
		infobox.gameObject.name = "QuitInfobox";
		infobox.SetOptions(true, false, false, true, false, false, false, true);
		infobox.SetRelativePosition(0.2f, 0.3f, 0.8f, 0.7f);

		infobox.AddTermTextButton("core_system", "yes", YesButtonClick, false, true);
		infobox.AddTermTextButton("core_system", "no", infobox.Close, true, true);
    }

    private void YesButtonClick() {
        Application.Quit();
    }

	public void OnDestroy() {
		instance = null;
	}
}
