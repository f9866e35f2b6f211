/*
 * Waits a set number of frames, then at a frame's end has CoreSceneManager save a thumbnail and
 * removes itself.
 */
using UnityEngine;
using System.Collections;

public class CoreSceneThumbnailCreator : MonoBehaviour
{
    public static CoreSceneThumbnailCreator instance = null;
    private static int framesToWait = 0;

    public static void SetFramesToWait(int frameCount)
    {
        framesToWait = frameCount;
    }

    void Awake()
    {
        instance = this;
        framesToWait = 0;
    }

    void OnDestroy()
    {
        instance = null;
    }

    void LateUpdate()
    {
        // Compares before decrementing: a count of 0 fails once, becomes -1, then fires the next
        // frame.
        if (framesToWait-- < 0)
        {
            StartCoroutine(TakeScreenShot());
        }
    }

    IEnumerator TakeScreenShot()
    {
        yield return new WaitForEndOfFrame();
        CoreSceneManager.SaveThumbnail();
        Destroy(this);
    }
}
