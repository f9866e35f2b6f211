/*
 * Controls simulation speed through a slider whose raw position is mapped onto a power scale,
 * reached statically through instance. The value getter turns the raw position into a speed and
 * the setter inverts that mapping. Reset puts the slider at the position that means normal speed.
 * Update copies the converted speed into currentValue for the inspector and refits the slider area
 * to the handle.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class SpeedSlider : MonoBehaviour
{
    public static SpeedSlider instance;                     /// A reference to the instantiated class.
    public Slider slider;                                   /// The UI slider object that this script is attatched to.
    public RectTransform sliderArea;                        /// The transform that contains the slider.
    public RectTransform sliderHandle;                      /// The transform of the handle.
    private float handleSize;                               /// The width of the handle.
    public float maxValue = 16.0f;                          /// The maximum time speed on the speed slider.
    public float currentValue;                              /// Used to store the slider's value to be tracked in the inspector.    

    /// <summary>
    /// Shows the slider.
    /// </summary>
    public static void Show()
    {
        if (SpeedSlider.instance != null)
        {
            SpeedSlider.instance.GetComponent<CoreUIObject>().hidden = false;
        }
    }

    public static void Hide()
    {
        if (SpeedSlider.instance != null)
        {
            SpeedSlider.instance.GetComponent<CoreUIObject>().hidden = true;
        }
    }

    public static void Reset()
    {
        if (SpeedSlider.instance != null)
        {
            // 0.5 is the raw position that value converts to a speed of exactly 1.
            SpeedSlider.instance.slider.value = 0.5f;
            if (EventSystem.current != null && EventSystem.current.currentInputModule != null)
            {
                /// force to update the graphics
                EventSystem.current.currentInputModule.DeactivateModule();
                EventSystem.current.currentInputModule.ActivateModule();
            }
        }
    }

    public static float value
    {
        get
        {
            if (SpeedSlider.instance == null)
            {
                return (-1.0f);
            }
            else
            {
                // Doubles the raw position into x, then uses x squared below 1 and a quartic curve
                // from 1 up, so the lower half of the track changes speed slowly below normal and
                // the upper half rises steeply. Both branches give 1 at x = 1. With maxValue 16,
                // raw 0.25 gives x 0.5 and speed 0.25.
                float sliderValue = SpeedSlider.instance.slider.value * 2.0f;
                float convertedValue;

                // convert into a power scale
                if (sliderValue < 1.0f)
                {
                    convertedValue = sliderValue * sliderValue;
                }
                else
                {
                    // 15 equals 2 to the fourth minus 1, so raw 1 (x = 2) lands on maxValue: (16 -
                    // 1) / 15 * (16 - 1) + 1 = 16.
                    convertedValue = (sliderValue * sliderValue * sliderValue * sliderValue - 1.0f) / 15.0f * (SpeedSlider.instance.maxValue - 1.0f) + 1.0f;
                }

                return ( convertedValue );
            }            
        }

        set
        {
            if ( SpeedSlider.instance != null )
            {
                float value_internal;

                // set internal value into a power scale
                if ( value < 1.0f )
                {
                    // Inverse of the squared branch: speed 0.25 gives sqrt 0.25 = 0.5, times 0.5,
                    // a raw position of 0.25.
                    value_internal = Mathf.Sqrt( value ) * 0.5f;
                }
                else
                {
                    // Inverse of the quartic branch: with maxValue 16, speed 4 gives 3 / 15 * 15 +
                    // 1 = 4, fourth root about 1.414, times 0.5 a raw position of about 0.707,
                    // which the getter turns back into 4.
                    value_internal = Mathf.Pow( (value - 1.0f) / (SpeedSlider.instance.maxValue - 1.0f) * 15.0f + 1.0f , 0.25f) * 0.5f;
                }

                SpeedSlider.instance.slider.value = value_internal;
            }
        }
    }

    /// <summary>
    /// Awake this instance.
    /// </summary>
    void Awake()
    {
        SpeedSlider.instance = this;
    }

    /// <summary>
    /// Raises the destroy event.
    /// </summary>
    void OnDestroy()
    {
        SpeedSlider.instance = null;
    }

    /// <summary>
    /// On start
    /// </summary>
    void Start()
    {
    }

    /// <summary>
    /// Updates the slider's and handle's positioning and dimensions to prepare for alignment in the editor.
    /// </summary>
    void Update()
    {
        // Stores the converted speed rather than the raw slider position, so the inspector shows
        // the effective speed.
        this.currentValue = SpeedSlider.value;

        handleSize = sliderHandle.rect.height;
        sliderArea.anchoredPosition = Vector2.zero;
        sliderArea.sizeDelta = new Vector2(-handleSize, 0);
    }
}
