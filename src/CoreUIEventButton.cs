/// <summary>
/// A UI Button, when clicked, it calls the CoreSceneController method that triggers an event on the objects listening to a specific event name.
/// </summary>
using UnityEngine;

[ExecuteInEditMode]
public class CoreUIEventButton : MonoBehaviour
{
    public string buttonText;                                   // The text shown on the button itself.
    public string eventName;                                    // The name of the event to call when this object is clicked.
    public bool setMainInfoBoxTerm;                             // Set the MainInfoBox text with the term ID when clicked?
    public string termID;                                       // The term ID, if any, to set in the MainInfoBox when the button is clicked.
    public string subTextTermID;                                // The term ID for the sub text in the UI widget.
    public string subTextParagraphID;                           // The paragraph of the term for the sub text in the UI widget, if any.
    /// <summary>
    /// In this class delay is only copied into the widget's hidingPreDelay by UpdateContent;
    /// CallEvent raises the event without waiting.
    /// </summary>
    public float delay;                                         // The delay between when the button is clicked and the event is triggered.

    /// <summary>
    /// Each visual property has a normal and an active version, and UpdateContent picks one of each
    /// pair from _isActive.
    /// </summary>
    public Sprite normalBackground;                             // The background sprite to use when not active.
    public Sprite activeBackground;                             // The background sprite to use when active.
    public Sprite normalForeground;                             // The image sprite to use for the foreground when not active.
    public Sprite activeForeground;                             // The image sprite to use when active.
    public bool subTextUseTermTitle = true;                     // Should the term title be used in the Sub Text
    public Color normalBackgroundColor = Color.white;           // The tinting of the background when in the default state.
    public Color activeBackgroundColor = Color.white;           // The tinting of the background when in the active state.
    public Color normalForegroundColor = Color.white;           // The tinting of the foreground when in the default state.
    /// <summary>
    /// The foreground colours also tint the button text, so text and icon change colour together.
    /// </summary>
    public Color activeForegroundColor = Color.white;           // The tinting of the foreground when in the active state.

    public CoreUIWidget coreUIWidget;                           // The UI widget, where the hidden property will be changed.
    public UnityEngine.UI.Text buttonTextObject;                // A reference to the UI Text component in the button.
    public CoreUITextSetter subTextSetter;                      // A reference to the sub text text setter component.
    public UnityEngine.UI.Image backgroundImage;                // A reference to the background image component.
    public UnityEngine.UI.Image foregroundImage;                // A reference to the foreground image component.

    /// <summary>
    /// Starts false, so a freshly enabled button shows the normal sprites and colours until
    /// isActive is set.
    /// </summary>
    private bool _isActive;                                     // Has this button been pressed already, and is therefore currently active?

    /// <summary>
    /// Public property that gets or sets the hidden property in the CoreUIWidget.
    /// </summary>
    public bool hidden
    {
        // Forwards straight to coreUIWidget with no local copy, so the widget reference must be
        // assigned before this property is read or written.
        get
        {
            return coreUIWidget.hidden;
        }
        set
        {
            coreUIWidget.hidden = value;
        }
    }

    /// <summary>
    /// Public property that gets or sets whether this button is active or not, and updates the sprite.
    /// </summary>
    public bool isActive
    {
        get
        {
            return _isActive;
        }
        set
        {
            // Only a real change re-applies the content; setting the same value again does no
            // work.
            if (_isActive != value)
            {
                _isActive = value;
                UpdateContent();
            }
        }
    }

    /// <summary>
    /// Pushes the inspector fields into the referenced components. Each block is skipped when its
    /// reference is unassigned, so a button may use any subset of text, sub text, background and
    /// foreground. It runs from OnEnable and whenever isActive changes; because the class has
    /// ExecuteInEditMode, enabling it in the editor also shows the settings there.
    /// </summary>
    public void UpdateContent()
    {
        // Set up the hiding predelay.
        if (coreUIWidget != null)
        {
            coreUIWidget.hidingPreDelay = delay;
        }

        // Set up the button text.
        if (buttonTextObject != null)
        {
            buttonTextObject.text = buttonText;
            buttonTextObject.color = _isActive ? activeForegroundColor : normalForegroundColor;
        }

        // Set up the subtext in the CoreUIWidget.
        if (subTextSetter != null)
        {
            subTextSetter.termID = subTextTermID;
            subTextSetter.useLanguageTermTitle = subTextUseTermTitle;
            // The setter is always told to use subTextParagraphID, whatever that field holds.
            subTextSetter.useLanguageTermParagraphID = true;
            subTextSetter.languageTermParagraphID = subTextParagraphID;
        }

        // Set up the background image.
        if (backgroundImage != null)
        {
            backgroundImage.sprite = _isActive ? activeBackground : normalBackground;
            backgroundImage.color = _isActive ? activeBackgroundColor : normalBackgroundColor;
        }
        
        if (foregroundImage != null)
        {
            foregroundImage.sprite = _isActive ? activeForeground : normalForeground;
            foregroundImage.color = _isActive ? activeForegroundColor : normalForegroundColor;
            // The image is turned off whenever the sprite for the current state is unset, so a
            // button can show an icon in one state and none in the other.
            foregroundImage.enabled = (foregroundImage.sprite != null);
        }
    }

    /// <summary>
    /// Raises the enable event, updates the content.
    /// </summary>
    private void OnEnable()
    {
        UpdateContent();
    }

    /// <summary>
    /// Calls the event with the eventName parameter provided in the script.
    /// </summary>
    public void CallEvent()
    {
        // The event goes out first and the infobox term is set afterwards; isActive is left
        // unchanged here, so clicking alone does not switch the button to its active look.
        CoreSceneController.TriggerGlobalEvent(eventName);

        if (this.setMainInfoBoxTerm)
        {
            CoreUIMainInfoboxContent.languageTerm = CoreLanguage.GetLanguageTerm(this.termID);
        }
    }
}
