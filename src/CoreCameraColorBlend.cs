/*
 * Tints the whole view with one colour: SetColor writes the colour to blendingImage and turns the
 * image off when alpha is 0. The last-awakened component is exposed through instance.
 */
using UnityEngine;
using UnityEngine.UI;

public class CoreCameraColorBlend : MonoBehaviour
{
    public static CoreCameraColorBlend instance;

    public Canvas canvas;
    public Image blendingImage;
    private RectTransform rectTransform;

    void Awake()
    {
        instance = this;
    }

    void OnDestroy()
    {
        if (instance == this)
            instance = null;
    }

    public void Update()
    {
    }

    public void SetColor(Color color)
    {
        blendingImage.enabled = color.a > 0;
        blendingImage.color = color;
    }
}
