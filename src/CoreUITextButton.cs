/*
 * Pairs a Button with a Text label. The interactable setter enables or disables the button and
 * sets the label to white, or to white at 15% alpha when disabled. ButtonClick calls callFunction
 * only if one is set.
 */
using UnityEngine;
using System;
using UnityEngine.UI;

public class CoreUITextButton : MonoBehaviour
{

    // - public -
    public System.Action callFunction;

    public CoreUITextSetter textSetter;

    public Button button;
    public Text text;

    // - local -
    private bool _interactable=true;


    // - accessors -

    public bool interactable
    {
        set
        {
            _interactable = value;

            button.interactable = value;
            text.color = value?Color.white:new Color(1,1,1,0.15f);
        }
        get
        {
            return _interactable;
        }
    }




    // - UI events -

    public void ButtonClick()
    {
        if(callFunction!=null)
        {
            callFunction();
        }
    }

}
