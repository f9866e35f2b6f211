/*
 * Detects a double click by timing the gap between two calls to WasDoubleClick, with Update
 * advancing the timer each frame.
 */
using UnityEngine;

public class DoubleClickSupplier
{

    public static float maxDoubleClickDelay = 0.35f;

    /// <summary>
    /// -1 means no first click is pending; otherwise seconds since it.
    /// </summary>
    private float doubleClickDelay = -1;
    private bool updateCalled;
    #region access_functions
    
    public bool WasDoubleClick()
    {
        // A pending first click makes this call the second; past maxDoubleClickDelay Update has
        // already reset it to -1.
        if (doubleClickDelay != -1)
        {
            if (!updateCalled)
                Debug.LogError("MouseSupplier -> Update() has to be called each frame");

            doubleClickDelay = -1;
            return true;
        }

        doubleClickDelay = 0;
        updateCalled = false;

        return false;
    }
    #endregion

    #region procedural_functions
    public void Update()
    {
        updateCalled = true;

        if (doubleClickDelay != -1)
        {
            doubleClickDelay += Time.deltaTime;
            

            if (doubleClickDelay >= maxDoubleClickDelay)
            {
                doubleClickDelay = -1;
            }
        }
    }
    #endregion
}
