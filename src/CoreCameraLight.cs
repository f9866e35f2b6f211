/*
 * Keeps a light tied to the camera and feeds its colour and direction to shaders as global
 * vectors. Static properties forward to the Light component of the enabled instance and fall back
 * to fixed values when there is none. Rotation and the bound-to-camera flag are kept in static
 * fields: when bound, the angles are applied in local space relative to the parent; when unbound,
 * Update reapplies the world angles each frame and pins the local position to zero.
 */
using UnityEngine;

/// <summary>
/// light that shines to the targets bounded to the camera.
/// </summary>
[ExecuteInEditMode]
public class CoreCameraLight : MonoBehaviour
{
    //static
    public static CoreCameraLight instance;
    /// <summary>
    /// the default value for cullingMask.
    /// </summary>
    public static LayerMask defaultCullingMask = -1;
    /// <summary>
    /// the default value for shadowType.
    /// </summary>
    public static LightShadows defaultShadowType = LightShadows.None;
    /// <summary>
    /// the default value for intensity.
    /// </summary>
    public static float defaultIntensity = 0.5f;
    /// <summary>
    /// the default value for color.
    /// </summary>
    public static Color defaultColor = Color.white;
    /// <summary>
    /// the default value for eulerAngles.
    /// </summary>
    public static Vector3 defaultRotation = new Vector3(50, 330, 0);

    /// <summary>
    /// _boundToCamera starts true, and _eulerAngles is overwritten with defaultRotation on every
    /// OnEnable.
    /// </summary>
    private static bool _boundToCamera = true;
    private static Vector3 _eulerAngles;

    /// <summary>
    /// the color of the light.
    /// </summary>
    public static Color color
    {
        get
        {
            // Without an instance or Light component, the getters return white, enabled, intensity
            // 1, no shadows and all layers (-1).
            return instance != null && instance.GetComponent<Light>() != null ? instance.GetComponent<Light>().color : Color.white;
        }

        set
        {
            if (instance != null && instance.GetComponent<Light>() != null)
                instance.GetComponent<Light>().color = value;
        }
    }

    /// <summary>
    /// indicates whether or not the light is enabled.
    /// </summary>
    public static bool lightEnabled
    {
        get
        {
            return instance != null && instance.GetComponent<Light>() != null ? instance.GetComponent<Light>().enabled : true;
        }

        set
        {
            if (instance != null && instance.GetComponent<Light>() != null)
                instance.GetComponent<Light>().enabled = value;
        }
    }

    /// <summary>
    /// indicates whether or not the light is bounded to core camera.
    /// </summary>
    public static bool boundToCamera
    {
        get { return _boundToCamera; }
        set {
            // Reassigning eulerAngles after the flip reapplies the stored angles in the new space:
            // local when bound, world when not.
            if (_boundToCamera != value)
            {
                _boundToCamera = value;
                eulerAngles = _eulerAngles;
            }
            }
    }

    /// <summary>
    /// the euler angle of the light.
    /// </summary>
    public static Vector3 eulerAngles
    {
        get { return _eulerAngles; }
        set
        {
            _eulerAngles = value;
            if (instance != null && instance.GetComponent<Light>() != null)
            {
                // The same numbers act in a different frame: (50,330,0) as local angles turns with
                // the parent, while as world angles it stays fixed whatever the camera does.
                if (_boundToCamera)
                    instance.transform.localEulerAngles = value;
                else
                    instance.transform.eulerAngles = value;
            }
        }
    }

    /// <summary>
    /// the intensity of the light.
    /// </summary>
    public static float intensity
    {
        get
        {
            return instance != null && instance.GetComponent<Light>() != null ? instance.GetComponent<Light>().intensity : 1;
        }

        set
        {
            if (instance != null && instance.GetComponent<Light>() != null)
                instance.GetComponent<Light>().intensity = value;
        }
    }

    /// <summary>
    /// the shadow type of the light.
    /// </summary>
    public static LightShadows shadowType
    {
        get
        {
            return instance != null && instance.GetComponent<Light>() != null ? instance.GetComponent<Light>().shadows : LightShadows.None;
        }

        set
        {
            if (instance != null && instance.GetComponent<Light>() != null)
                instance.GetComponent<Light>().shadows = value;
        }
    }

    /// <summary>
    /// the culling mask of the light..
    /// </summary>
    public static LayerMask cullingMask
    {
        get
        {
            return instance != null && instance.GetComponent<Light>() != null ? instance.GetComponent<Light>().cullingMask : -1;
        }

        set
        {
            if (instance != null && instance.GetComponent<Light>() != null)
                instance.GetComponent<Light>().cullingMask = value;
        }
    }

    /// <summary>
    /// resets the state of the light to the default value..
    /// </summary>
    public static void ResetToDefaults()
    {
        // boundToCamera is set first so that the eulerAngles assignment below lands in local
        // space.
        boundToCamera = true;
        if (instance != null)
        {
            cullingMask = defaultCullingMask;
            shadowType = defaultShadowType;
            intensity = defaultIntensity;
            eulerAngles = defaultRotation;
            color = defaultColor;
        }
        // lightEnabled is set outside the instance check; its setter does nothing when no instance
        // exists.
        lightEnabled = true;
    }

    //non-static
    private Color currentColor; // current color of the light.
    /// <summary>
    /// As a public field it is serialized with the object even though hidden, so once saved as
    /// false the reset is skipped on later loads.
    /// </summary>
    [HideInInspector]
    public bool firstExecute = true;
    /// <summary>
    /// combinedColor keeps w at 1; lightDirection's w is set back to 1 after each reassignment in
    /// Update.
    /// </summary>
    private Vector4 combinedColor = new Vector4(0, 0, 0, 1);
    private Vector4 lightDirection = new Vector4(0, 0, 0, 1);

    public void OnEnable()
    {
        instance = this;
        if (firstExecute)
        {
            ResetToDefaults();
            firstExecute = false;
        }
        // This resets only the stored angles, not the transform, so a later boundToCamera change
        // applies defaultRotation.
        _eulerAngles = defaultRotation;
    }

    public void OnDisable()
    {
        instance = null;
    }

    // updates the state of the light.
    public void Update()
    {
        // When unbound, the world rotation is reasserted every frame so the parent's turning does
        // not carry over, and the light stays at its parent's origin. Update requires a Light
        // component on this object.
        if (!_boundToCamera)
        {
            transform.eulerAngles = _eulerAngles;
            transform.localPosition = Vector3.zero;
        }

        //combine color
        currentColor = GetComponent<Light>().color;
        // The colour is premultiplied by intensity, so white at 0.5 gives (0.5,0.5,0.5,1); the
        // light colour's alpha is not used.
        combinedColor.x = currentColor.r * GetComponent<Light>().intensity;
        combinedColor.y = currentColor.g * GetComponent<Light>().intensity;
        combinedColor.z = currentColor.b * GetComponent<Light>().intensity;
        Shader.SetGlobalVector("_coreCameraLightColor", combinedColor);

        //calculate light direction
        lightDirection = transform.TransformDirection(Vector3.back);
        // Vector3.back in world space is the reverse of the light's facing, which is the direction
        // from a surface toward the light; assigning it sets w to 0, so w is restored here.
        lightDirection.w = 1;
        Shader.SetGlobalVector("_coreCameraLightDirection", lightDirection);
    }
}
