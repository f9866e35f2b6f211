/*
 * Shows one user as a list row: displays the name, shows a localized state term, and reports
 * clicks through callBackActionActive.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class UserUI : MonoBehaviour 
{
	public string userName;

	public Button buttonComponent;
	public Text textComponent;
	public Text stateComponent;

	public Action<UserUI> callBackActionActive;
	public Action<UserUI> callBackActionInactive;

	void Start () 
	{
		textComponent.text = userName;
	}

	public void SetState(string state)
	{
		// An empty state clears the label without a lookup; any other value is used as a term key.
		if(state.Equals(string.Empty))
		{
			stateComponent.text = state;
		}
		else
		{
			stateComponent.text = CoreLanguage.GetLanguageTermParagraph("talvirix_texts", state);
		}
	}

	public void OnButtonClicked()
	{
		callBackActionActive(this);
	}
}
