/*
 * Wraps a percentage slider that starts at, and can return to, an inspector-set default. It has no
 * static instance, so callers need a reference to the component. Show and Hide go through a
 * CoreUIObject on the same GameObject, value reads and writes the Slider directly, and Update
 * refits the slider area to the handle each frame.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class PercentSlider : MonoBehaviour
{
    public Slider slider;                                    /// The UI slider object that this script is attatched to.
    public RectTransform sliderArea;                         /// The transform that contains the slider.
    public RectTransform sliderHandle;                       /// The transform of the handle.
    private float handleSize;                                /// The width of the handle.
    public float defaultValue;                            /// The default value for this slider.

    public void Show()
    {
        this.GetComponent<CoreUIObject>().hidden = false;
    }

    public void Hide()
    {
        this.GetComponent<CoreUIObject>().hidden = true;
    }

    /// <summary>
    /// Unity also sends a message named Reset in the editor when the component is added or reset
    /// from the inspector, so this method runs there as well as from Start.
    /// </summary>
    public void Reset()
    {
        this.slider.value = this.defaultValue;
        if(EventSystem.current != null && EventSystem.current.currentInputModule != null)
        {
            /// force to update the graphics
            EventSystem.current.currentInputModule.DeactivateModule();
            EventSystem.current.currentInputModule.ActivateModule();

        }
    }

    public void Start()
    {
        this.Reset();
    }

    /// <summary>
    /// Updates the slider's and handle's positioning and dimensions to prepare for alignment in the editor.
    /// </summary>
    void Update()
    {
        handleSize = sliderHandle.rect.height;
        sliderArea.anchoredPosition = Vector2.zero;
        sliderArea.sizeDelta = new Vector2(-handleSize, 0);
    }

    public float value
    {
        get
        {
            return (this.slider.value);
        }

        set
        {
            this.slider.value = value;
        }
    }
}
