/*
 * One button in the options menu, bound either to an options entry or, when none is set, to a
 * plain callFunction. Start fills the label and icon from the entry. ButtonClick either runs the
 * entry's callback with its dataObject or navigates into the entry by setting
 * CoreUIOptionsMenu.currentOptionsEntry. CoreUIOptionsMenuContent notices that change in
 * LateUpdate and rebuilds the list.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class CoreUIOptionsButton : MonoBehaviour {
    public Button button;
    public Image image;
    public Text text;
    public CoreUITextSetter textSetter;
	public CoreUIOptionsMenuEntry optionsEntry;
    public Action callFunction;

    private bool _interactable = true;
    public bool interactable {
        get {
            return _interactable;
        }

        set {
            _interactable = value;
            // Disabled buttons are dimmed to 15% alpha on both icon and text.
            image.color = value ? Color.white : new Color(1,1,1,0.15f);
            text.color = value ? Color.white : new Color(1,1,1,0.15f);
            button.interactable = value;
        }
    }

    // Use this for initialization
    public void Start () {
        if(optionsEntry != null) {
            // Label priority: term with paragraph, then term alone, then the entry's plain text.
            if(optionsEntry.termId != null) {
                if(optionsEntry.paragraphId != null) {
                    textSetter.SetTermText(optionsEntry.termId, optionsEntry.paragraphId);
                }else {
                    textSetter.SetTermText(optionsEntry.termId);
                }
            }else {
                textSetter.SetNormalText(optionsEntry.text);
            }

            // A dynamic icon function takes precedence over the static icon.
            if(optionsEntry.getIconFunction != null) {
                image.sprite = optionsEntry.getIconFunction();
            }else {
                image.sprite = optionsEntry.icon;
            }

            // The image is hidden when no sprite resolved.
            image.enabled = image.sprite != null;
        
            interactable = !optionsEntry.deactivated;
        }
    }

    public void ButtonClick() {
        if(optionsEntry != null) {
            if(optionsEntry.callFunction != null) {
                optionsEntry.callFunction(optionsEntry.dataObject);
            }else {
                CoreUIOptionsMenu.currentOptionsEntry = optionsEntry;
            }

            // Re-reads the dynamic icon after the click so it can reflect state the callback just
            // changed.
            if(optionsEntry.getIconFunction != null) {
                image.sprite = optionsEntry.getIconFunction();
                image.enabled = image.sprite != null;
            }
        }else if(callFunction != null) {
            callFunction();
        }
    }
}
