/*
 * Drives a full-screen background through one component instance published in the static instance
 * field. Static properties forward texture, colour and enabled state to rawImage. Fill mode,
 * aspect ratio, auto-aspect and pivot live in static fields, and UpdateRatio pushes them to the
 * image's RectTransform and aspectRatioFitter. A second image, fadeRawImage, is layered on top for
 * cross-fades through SetFade and ResetFade. Every frame, Update keeps the canvas on CoreCamera's
 * Camera just inside its far clip plane and reapplies the ratio. The defaults are applied on the
 * first OnEnable.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// attach to an object that should serve as the background. make sure it has a RawImage component.
/// </summary>
[ExecuteInEditMode]
public class CoreCameraBackground : MonoBehaviour
{
    //static
    public static CoreCameraBackground instance;
    /// <summary>
    /// default for autoAspect
    /// </summary>
    public static bool defaultAutoAspect = true;
    /// <summary>
    /// default for aspectRatio.
    /// </summary>
    public static float defaultAspectRatio = 1.5f;
    /// <summary>
    /// default for color.
    /// </summary>
    public static Color defaultColor = Color.white;
    /// <summary>
    /// default for fillMode.
    /// </summary>
    public static FillMode defaultFillMode = FillMode.ENVELOPE;
    /// <summary>
    /// default for texture.
    /// </summary>
    public static Texture defaultTexture;

    /// <summary>
    /// These settings are static, so they persist while the instance is disabled and re-enabled;
    /// only the image components belong to the instance.
    /// </summary>
    private static FillMode _fillMode = FillMode.ENVELOPE;
    private static float _aspectRatio = 1;
    private static bool _autoAspect;
    /// <summary>
    /// _pivot starts at (0,0) until set, which anchors the image at the lower-left corner;
    /// ResetToDefaults does not change it.
    /// </summary>
    private static Vector2 _pivot;

    /// <summary>
    /// indicates whether the background is activated or not.
    /// </summary>
    public static bool backgroundEnabled
    {
        get
        {
            if (instance == null)
                return false;
            // With no instance the background reports disabled; with an instance but no rawImage
            // it reports enabled.
            return instance.rawImage != null ? instance.rawImage.enabled : true;
        }

        set
        {
            if (instance != null)
            {
                if (instance.rawImage != null)
                    instance.rawImage.enabled = value;
                // The fade image follows the same switch, so a fade in progress is hidden along
                // with the background.
                if (instance.fadeRawImage != null)
                    instance.fadeRawImage.enabled = value;
            }
        }
    }

    /// <summary>
    /// the texture of the background.
    /// </summary>
    public static Texture texture
    {
        get
        {
            return instance.rawImage != null ? instance.rawImage.texture : null;
        }

        set
        {
            if (instance.rawImage != null)
            {
                instance.rawImage.texture = value;
                // UpdateRatio runs after the swap because, in auto-aspect mode, the fitter ratio
                // comes from the new texture's width and height.
                instance.UpdateRatio();
            }
        }
    }

    /// <summary>
    /// the color of the background.
    /// </summary>
    public static Color color
    {
        get
        {
            return instance.rawImage != null ? instance.rawImage.color : Color.white;
        }

        set
        {
            if (instance.rawImage != null)
                instance.rawImage.color = value;
        }
    }

    /// <summary>
    /// the FillMode for the "drawable area" of the background.
    /// </summary>
    public static FillMode fillMode
    {
        get { return _fillMode; }
        set
        {
            _fillMode = value;
            if (instance != null)
                instance.UpdateRatio();
        }
    }

    /// <summary>
    /// the (current) aspectratio of the background.
    /// </summary>
    public static float aspectRatio
    {
        get { return _aspectRatio; }
        set
        {
            _aspectRatio = value;
            // Requires a live instance, since instance is dereferenced without a check; the same
            // holds for texture, color, autoAspect and pivot.
            instance.UpdateRatio();
        }
    }

    /// <summary>
    /// indicates whether or not the aspect ratio should be the same as the aspect ratio of the texture.
    /// </summary>
    public static bool autoAspect
    {
        get { return _autoAspect; }
        set
        {
            _autoAspect = value;
            instance.UpdateRatio();
        }
    }

    /// <summary>
    /// the value between 0 and 1. 0.5, 0.5 means axis in the middle of the background.
    /// </summary>
    public static Vector2 pivot
    {
        get { return _pivot; }
        set
        {
            _pivot = value;
            instance.UpdateRatio();
        }
    }

    /// <summary>
    /// called in fixed frame rate intervals.
    /// </summary>
    /// <param name="percent">percent of the fading that should be reached.</param>
    /// <param name="fadeTexture">the texture that really should be shown for the full amount of percent.</param>
    /// <param name="fadeColor">the color of fadeTexture when fully shown.</param>
    /// <param name="fadeFillMode">the fillMode of fadeTexture.</param>
    /// <param name="fadeAutoAspect">the autoAspect of fadeTexture.</param>
    /// <param name="fadeAspectRatio">the aspect ratio of fadeTexture.</param>
    /// <param name="pivot">the pivot of fadeTexture.</param>
    public static void SetFade(float percent, Texture fadeTexture, Color fadeColor, FillMode fadeFillMode, bool fadeAutoAspect, float fadeAspectRatio, Vector2 pivot)
    {
        // Progress is clamped first, so 1.4 acts as 1 and -0.2 as 0; the 0 case also deactivates
        // the fade image below.
        percent = Mathf.Clamp01(percent);
        if (instance == null)
            return;

        if (instance.fadeRawImage != null)
        {
            // At exactly 0 the fade object is deactivated entirely rather than drawing a fully
            // transparent image.
            instance.fadeRawImage.gameObject.SetActive(percent != 0);
            // Only alpha is scaled: with a fadeColor alpha of 1 and percent 0.25, the overlay
            // draws at alpha 0.25 over the background, which produces the cross-fade.
            instance.fadeRawImage.color = new Color(fadeColor.r, fadeColor.g, fadeColor.b, fadeColor.a * percent); //darker - alpha to 0 for fading
            instance.fadeRawImage.texture = fadeTexture;
            RectTransform rectTransform = instance.fadeRawImage.rectTransform;
            // Anchors and pivot are set to the same point, so the fitted image is placed and sized
            // about that point; (0.5,0.5) centres it.
            rectTransform.anchorMax = pivot;
            rectTransform.anchorMin = pivot;
            rectTransform.pivot = pivot;
        }

        // assigning fading values to the fade aspect ratio fitter
        if (instance.fadeAspectRatioFitter != null)
        {
            // STRETCH uses the screen's own ratio so the image fills the screen exactly, for
            // example 1920x1080 gives 1.778; the 0.001 floor keeps the ratio above zero when the
            // width is 0.
            if (fadeFillMode == FillMode.STRETCH)
                instance.fadeAspectRatioFitter.aspectRatio = Mathf.Max(0.001f, Screen.width * 1f / Screen.height);
            else
            {
                // Auto aspect reads fadeTexture's size, so fadeTexture must be non-null on this
                // path; a 1024x512 texture gives a ratio of 2.
                if (fadeAutoAspect)
                    instance.fadeAspectRatioFitter.aspectRatio = fadeTexture.width * 1f / fadeTexture.height;
                else
                    instance.fadeAspectRatioFitter.aspectRatio = fadeAspectRatio;
            }
        }
    }

    /// <summary>
    /// resets the state to the default values.
    /// </summary>
    public static void ResetToDefaults()
    {
        if (instance != null)
        {
            // texture, aspectRatio and autoAspect go through their setters, so each assignment also
            // reapplies the ratio, from the new texture first; pivot is left as it is.
            texture = defaultTexture;
            aspectRatio = defaultAspectRatio;
            autoAspect = defaultAutoAspect;
            color = defaultColor;
        }
        // The fillMode and backgroundEnabled setters tolerate a missing instance, so they are set
        // even when none exists.
        fillMode = defaultFillMode;
        backgroundEnabled = true;
    }

    /// <summary>
    /// resets the state of the fade.
    /// </summary>
    public static void ResetFade()
    {
        // Percent 0 deactivates the fade image, but the default texture, colour and centred pivot
        // are still written to it.
        SetFade(0, defaultTexture, defaultColor, defaultFillMode, defaultAutoAspect, defaultAspectRatio, new Vector2(0.5f, 0.5f));
    }

    //non-static
    /// <summary>
    /// indicates render mode of the canvas.
    /// </summary>
    public enum FillMode
    {
        STRETCH,
        ENVELOPE
    }

    [HideInInspector]
    public Canvas canvas; //the canvas to draw
    [HideInInspector] 
    public RawImage rawImage; // the image to draw as the background
    [HideInInspector] 
    public RawImage fadeRawImage; // the image to draw for the fading 
    [HideInInspector]
    public AspectRatioFitter aspectRatioFitter; // keeps image to its original aspect if auto aspect
    [HideInInspector] 
    public AspectRatioFitter fadeAspectRatioFitter; // fade's aspect ratio fitter
    private RectTransform rectTransform; // rectTransform of the canvas
    private bool firstExecute = true;

    void OnEnable()
    {
        // The WorldSpace branch in Update assumes this transform is a RectTransform; otherwise the
        // cast yields null.
        rectTransform = transform as RectTransform;
        instance = this;

        if (defaultTexture == null)
            defaultTexture = ResourceSupplier.LoadTexture2D("CoreCameraBackgroundImage");

        // On the first enable of this component, every static setting is reset to its default;
        // later re-enables keep whatever callers have set since.
        if (firstExecute)
        {
            ResetToDefaults();
            firstExecute = false;
        }
    }

    void OnDisable()
    {
        // Clearing instance makes the null-checking static members fall back to their no-instance
        // behaviour while the component is disabled.
        instance = null;
    }

    // updates the ratio and implements it into the aspect ratio fitter
    void UpdateRatio()
    { 
        // This local is the image's RectTransform, not the canvas field of the same name; rawImage
        // must be assigned because it is dereferenced directly.
        RectTransform rectTransform = rawImage.rectTransform;
        rectTransform.anchorMax = pivot;
        rectTransform.anchorMin = pivot;
        rectTransform.pivot = pivot;

        if (aspectRatioFitter != null)
        {
            // Uses the same ratio rule as SetFade: the screen ratio for STRETCH; otherwise the
            // texture's own ratio when auto aspect is on, else the stored _aspectRatio.
            if (fillMode == FillMode.STRETCH)
                aspectRatioFitter.aspectRatio = Mathf.Max(0.001f, Screen.width * 1f / Screen.height);
            else
            {
                if (_autoAspect)
                    aspectRatioFitter.aspectRatio = texture.width * 1f / texture.height;
                else
                    aspectRatioFitter.aspectRatio = _aspectRatio;
            }
        }
    }

    void Update()
    {
        if (canvas != null && CoreCamera.instance != null)
        {
            Camera camera = CoreCamera.instance.GetComponent<Camera>();
            // 0.99 of the far plane keeps the canvas just inside the clip range, so it draws
            // behind the scene without being clipped; a far plane of 1000 places it at 990.
            float distance = camera.farClipPlane *0.99f;

            //if render mode is screen space camera, camera should equal to the core camera and update distance
            //if render mode is world space, camera reset, update distance and location, scale, rect size
            switch (canvas.renderMode)
            {
                case RenderMode.ScreenSpaceCamera:
                    {
                        // Each property is compared before assignment so that values already
                        // matching are not rewritten every frame.
                        if (canvas.worldCamera != camera)
                            canvas.worldCamera = camera;
                        if (canvas.planeDistance != distance)
                            canvas.planeDistance = distance;

                        break;
                    }

                case RenderMode.WorldSpace:
                    {
                        if (canvas.worldCamera != camera)
                            canvas.worldCamera = camera; 
                        // In world space the canvas is placed at local z equal to that distance,
                        // reset to unit scale, and sized from
                        // GeometrySupplier.GetWorldSizeToFillScreen for the same camera and
                        // distance.
                        rectTransform.localPosition = new Vector3(0, 0, distance);
                        rectTransform.localScale = Vector3.one;
                        rectTransform.anchoredPosition = Vector2.zero;
                        rectTransform.sizeDelta = GeometrySupplier.GetWorldSizeToFillScreen(camera, distance);
                        break;
                    }
            }
        }

        // This runs even without a canvas or CoreCamera, so STRETCH mode follows screen-size
        // changes every frame.
        UpdateRatio();
    }
}
