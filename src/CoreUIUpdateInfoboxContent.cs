/*
 * Shows whether an update is available. Start reads CoreUpdateManager.newVersion. With no entry,
 * it shows a no-update message, hides the details and offers Reload and OK. With an entry, it
 * shows the current and new versions and the notes, and offers Ignore and Download. Reload only
 * sets a flag and closes; the new check runs in OnDestroy, once this infobox is gone.
 */
using UnityEngine;

public class CoreUIUpdateInfoboxContent : CoreUIInfoboxContent {

	public RectTransform content;
	public static CoreUIUpdateInfoboxContent instance;
	public CoreUITextSetter description;
	public CoreUITextSetter currentVersion;
	public CoreUITextSetter newVersion;
	public CoreUITextSetter whatsNew;

	private CoreVersionEntry entry;
	private bool recheck;

    public void Start() {
		Init();
		instance = this;
		entry = CoreUpdateManager.newVersion;
		infobox.gameObject.name = "UpdateInfobox";

		infobox.titleTextSetter.SetTermText("core_update_notification");
		infobox.SetOptions(false, false, true, true, true, true, true, true);
		infobox.SetRelativePosition(0.2f, 0.2f, 0.8f, 0.8f);

		if(entry == null) {
			description.SetTermText("core_update_notification", "no_update");
			content.gameObject.SetActive(false);
			infobox.AddTermTextButton("core_system", "reload", ReloadButtonClick, false, true); 
			infobox.AddTermTextButton("core_system", "ok", infobox.Close, true, true);
		}else {
			currentVersion.SetNormalText(CoreBase.applicationVersion);
			newVersion.SetNormalText(entry.version);
			whatsNew.SetNormalText(entry.whatsNew);
			infobox.AddTermTextButton("core_update_notification", "ignore", infobox.Close, false, true);
			infobox.AddTermTextButton("core_update_notification", "download", DownloadButtonClick, true, entry != null);
		}
    }

	public void OnDestroy() {
		instance = null;
		// Set only by the Reload button, so a plain close does not trigger a new check.
		if(recheck) {
			CoreUpdateManager.CheckForUpdates(true);
		}
	}

	private void DownloadButtonClick() {
		// Opens the entry's download address with Application.OpenURL, then closes the infobox.
		Application.OpenURL(entry.download);
		infobox.Close();
	}

	private void ReloadButtonClick() {
		recheck = true;
		infobox.Close();
	}
}
