/*
 * Logs the first held key every frame through Debugger.
 */
using System;
using UnityEngine;

public class InputSupplier : MonoBehaviour
{
    #region access_functions
    public static KeyCode GetPressedKeyCode()
    {
        // Enum order decides which key wins when several are held.
        foreach (KeyCode keyCode in Enum.GetValues(typeof(KeyCode)))
        {
            if (Input.GetKey(keyCode))
                return keyCode;
        }

        return KeyCode.None;
    }
    #endregion

    public void Update()
    {
        Debugger.Log(GetPressedKeyCode());
    }
}
