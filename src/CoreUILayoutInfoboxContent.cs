/*
 * Lets the user resize touch targets and text with two scrollbars, which write
 * CoreUILayout.userTouchSize and userFontSize and call UpdateSizes at once. Start records the
 * original sizes. OK saves the current sizes to PlayerPrefs. Cancel either closes at once or, if
 * anything changed, eases both scrollbars back to the originals before closing. The last started
 * instance is kept in the static instance field.
 */
using UnityEngine;
using UnityEngine.UI;

public class CoreUILayoutInfoboxContent : CoreUIInfoboxContent
{
    TimeSupplier timer = new TimeSupplier(.5f);
    float origLayoutSize;
    float origTextSize;
    float currentLayoutSize;
    float currentTextSize;
    public Scrollbar layoutScrollBar;
    public Scrollbar textScrollBar;
    private bool resetAnimation;
    public static CoreUILayoutInfoboxContent instance;
    /// <summary>
    /// When true, the infobox frame is not configured here; only the scrollbars are set up.
    /// </summary>
    public bool isNotMainContent;

    public void Start() {
        Init();
        instance = this;

        if (!isNotMainContent)
        {
            infobox.gameObject.name = "LayoutInfobox";
            infobox.SetOptions(false, false, false, true, true, true, true, true);
            infobox.SetRelativePosition(0.2f, 0.2f, .8f, .8f);
            infobox.titleTextSetter.SetTermText("core_adjust_layout");
            infobox.AddTermTextButton("core_system", "cancel", CancelButtonClick, false, true);
            infobox.AddTermTextButton("core_system", "ok", OKButtonClick, true, true);
            // Closing through the frame goes through the cancel logic.
            infobox.closeHook = CancelButtonClick;
        }

        origLayoutSize = CoreUILayout.userTouchSize;
        origTextSize = CoreUILayout.userFontSize;
        // The scrollbars start at the sizes currently in use.
        layoutScrollBar.value = origLayoutSize;
        textScrollBar.value = origTextSize;
    }

    

    public void OnDestroy() {
        instance = null;
    }

    public void OKButtonClick()
    {
        // Cleared first so that this close does not trigger the cancel hook set in Start.
        infobox.closeHook = null;
        infobox.Close();
        PlayerPrefs.SetFloat("coreUILayouot_textSize", CoreUILayout.userFontSize);
        PlayerPrefs.SetFloat("coreUILayouot_layoutSize", CoreUILayout.userTouchSize);
    }

    public void Update()
    {
        if (resetAnimation)
        {
            // Quart in-out easing from the values at cancel time back to the originals.
            float percent = Transition.Calc((int)TransitionType.QUART, (int)TransitionEase.IN_OUT, timer.percent);
            layoutScrollBar.value = Mathf.Lerp(currentLayoutSize, origLayoutSize, percent);
            textScrollBar.value = Mathf.Lerp(currentTextSize, origTextSize, percent);

            if(timer.percent == 1)
            {
                resetAnimation = false;
                infobox.closeHook = null;
                infobox.Close();
            }
        }
    }

    public void CancelButtonClick()
    {
        currentLayoutSize = layoutScrollBar.value;
        currentTextSize = textScrollBar.value;
        if(currentLayoutSize == origLayoutSize && currentTextSize == origTextSize)
        {
            infobox.closeHook = null;
            infobox.Close();
        }
        else
        {
            resetAnimation = true;
            // Input is disabled while the reset animation runs.
            infobox.canvasGroup.interactable = false;
        }
    }

    public void LayoutScrollbarChange(float value)
    {
        // Ignores changes before Start has set instance and after OnDestroy has cleared it.
        if(instance == null)
        {
            return;
        }
        CoreUILayout.userTouchSize = value;
        CoreUILayout.UpdateSizes();
    }

    public void TextScrollbarChange(float value)
    {
        if (instance == null)
        {
            return;
        }
        CoreUILayout.userFontSize = value;
        CoreUILayout.UpdateSizes();
    }
}
