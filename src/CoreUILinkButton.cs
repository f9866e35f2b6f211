/*
 * Shows a label through the assigned text setter and, when the click handler runs, opens the
 * stored url with Application.OpenURL.
 */
using UnityEngine;

public class CoreUILinkButton : MonoBehaviour
{
	public CoreUITextSetter textSetter;
	public string url;

	string _textToDisplay;
	public string textToDisplay
	{
		get{return _textToDisplay;}
		set
		{
			_textToDisplay = value;
			textSetter.SetNormalText(value);
		}
	}

	public void SetLink(string textToDisplay, string url)
	{
		this.textToDisplay = textToDisplay;
		this.url = url;
	}

	public void ButtonClick()
	{
		Application.OpenURL(url);
	}


}
