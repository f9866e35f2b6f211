/*
 * Lets other code reach one nutrient-supply slider through static members. Awake stores the
 * component in instance and OnDestroy clears it, so Show, Hide and value act on whichever object
 * last woke up, and do nothing or read -1 when none is registered. Show and Hide toggle the hidden
 * flag of a CoreUIObject expected on the same GameObject. TextClick loads a glossary term into the
 * main infobox. Update keeps the slider area fitted to the handle every frame.
 */
using UnityEngine;
using UnityEngine.UI;

public class MicronutrientSlider : MonoBehaviour
{
    public static MicronutrientSlider instance;			/// A reference to the instantiated class.
    public Slider slider;								/// The UI slider object that this script is attatched to.
    public RectTransform sliderArea;					/// The transform that contains the slider.
    public RectTransform sliderHandle;					/// The transform of the handle.
    private float handleSize;							/// The width of the handle.
    public bool setMainInfoBoxTerm = true;              /// Set the main infobox term on click/interaction.
    public string mainInfoboxTermID = "micronutrient_supply";  /// The term id of the term to load in the main infobox when this script is clicked on.

    /// <summary>
    /// Shows the slider.
    /// </summary>
    public static void Show()
    {
        if (MicronutrientSlider.instance != null)
        {
            MicronutrientSlider.instance.GetComponent<CoreUIObject>().hidden = false;
        }
    }

    /// <summary>
    /// Hides the slider.
    /// </summary>
    public static void Hide()
    {
        if (MicronutrientSlider.instance != null)
        {
            MicronutrientSlider.instance.GetComponent<CoreUIObject>().hidden = true;
        }
    }

    /// <summary>
    /// Property to get or set the slider's value.
    /// </summary>
    /// <value>
    /// The value.
    /// </value>
    public static float value
    {
        get
        {
            if (MicronutrientSlider.instance == null)
            {
                // -1 is returned when no slider is registered; the setter below likewise drops a
                // value written while none exists.
                return (-1.0f);
            }
            else
            {
                return MicronutrientSlider.instance.slider.value;
            }            
        }

        set
        {
            if (MicronutrientSlider.instance != null)
            {
                MicronutrientSlider.instance.slider.value = value;
            }
        }
    }

    /// <summary>
    /// Awake this instance.
    /// </summary>
    void Awake()
    {
        MicronutrientSlider.instance = this;
    }

    /// <summary>
    /// Raises the destroy event.
    /// </summary>
    void OnDestroy()
    {
        if (MicronutrientSlider.instance == this)
        {
            MicronutrientSlider.instance = null;
        }
    }

    /// <summary>
    /// Event called when user clicks on the text of the slider.
    /// </summary>
    public void TextClick()
    {
        if (this.setMainInfoBoxTerm)
        {
            CoreUIMainInfoboxContent.languageTerm = CoreLanguage.GetLanguageTerm(this.mainInfoboxTermID);
        }
    }

    /// <summary>
    /// Updates the slider's and handle's positioning and dimensions.
    /// </summary>
    void Update()
    {
        // Reads the handle's height each frame and makes the slider area that much narrower than
        // the space between its anchors, with anchoredPosition reset to zero, so the handle can
        // reach both ends without overhanging the track. For example, a 20-unit handle gives a
        // sizeDelta of (-20, 0).
        handleSize = sliderHandle.rect.height;
        sliderArea.anchoredPosition = Vector2.zero;
        sliderArea.sizeDelta = new Vector2(-handleSize, 0);
    }
}
