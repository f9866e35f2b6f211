/*
 * Switches the infobox between the options menu and the localized term view, showing one and
 * hiding the other, and tracks which is shown. Opening options resets the menu to its root, sets
 * the title and clears the maximized and minimized states.
 */
using UnityEngine;
using UnityEngine.UI;

public class TALVIRIXInfoboxContent : CoreUIMainInfoboxContent
{
	public override void ShowLanguageTermContent()
	{
		optionsContent.gameObject.SetActive(value: false);
		languageTermContent.gameObject.SetActive(value: true);
		_showingOptions = false;
		// The title is replaced only while the infobox exists and is minimized.
		if (infobox && infobox.minimized)
		{
			infobox.titleTextSetter.SetTermText(languageTermContent.termID);
		}
	}

	public override void ShowOptionsContent()
	{
		// The root must be set before UpdateContent so the menu is rebuilt from its top level.
		CoreUIOptionsMenu.currentOptionsEntry = CoreUIOptionsMenu.root;
		optionsContent.gameObject.SetActive(value: true);
		optionsContent.UpdateContent();
		// Zeroing the handle position moves the scrollbar back to its start.
		optionsContent.GetComponentInChildren<Scrollbar>().handleRect.anchoredPosition = new Vector2(0f, 0f);
		languageTermContent.gameObject.SetActive(value: false);
		_showingOptions = true;
		infobox.titleTextSetter.SetTermText("core_options");
		if (infobox.maximized)
		{
			infobox.maximized = false;
		}
		if (infobox.minimized)
		{
			infobox.minimized = false;
		}
	}

	protected override void Start()
	{
		Init();
	}
}
