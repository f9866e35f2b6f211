/*
 * Holds one camera state (angles, orbit center, zoom, drag offset, fly position, limits and input
 * scales) and turns it into a camera pose. EvaluateInput adds per-frame input deltas, then
 * Evaluate clamps the state to its limits, eases roll back to zero and, for orbit types,
 * recomputes position from center, rotation, zoom and drag. Lerp blends two states into a new one
 * for transitions, AdoptValues copies selected parts of another state, and CreateClone copies one.
 * CreateCode emits C# source that rebuilds the current values.
 */
using System;
using System.Globalization;
using UnityEngine;
using System.Xml.Serialization;

[Serializable()]
public class CoreCameraValues {

    /// <summary>
    /// The Euler store and the quaternion store below are kept in step by the localEulerAngles and
    /// localRotation setters, so writing either one keeps both valid.
    /// </summary>
    [SerializeField]
    private Vector3 _localEulerAngles = Vector3.zero;
    [SerializeField]
    private Quaternion _localRotation = Quaternion.identity;
    /// <summary>
    /// Decides orbit or fly behaviour and whether rotation limits and the Euler path apply (see
    /// isOrbit, isFly, isRestricted, isFree).
    /// </summary>
    public CoreCameraType cameraType;
    public Vector2 drag = Vector2.zero;
    public float zoom = 10;
    public Vector3 center = Vector3.zero;
    /// <summary>
    /// Excluded from XML serialization; centerTransformID is a separate plain int field.
    /// </summary>
    [XmlIgnore]
    public Transform centerTransform = null;
    public int centerTransformID = -1;
    public Vector3 position = Vector3.forward * -10;
    public bool useRotationLimitX = false;
    /// <summary>
    /// Only rotation Y is limited by default, between 270 and 90; Evaluate wraps limits to 0..360
    /// before clamping.
    /// </summary>
    public bool useRotationLimitY = true;
    public bool useDragLimitX = true;
    public bool useDragLimitY = true;
    public bool useZoomLimit = true;
    public bool useTiltLimit = false;
    public bool usePositionLimit = false;
    public Vector2 rotationLimitX = Vector2.zero;
    public Vector2 rotationLimitY = new Vector2(270,90);
    public Vector2 dragLimitX = new Vector2(-1,1);
    public Vector2 dragLimitY = new Vector2(-1,1);
    public Vector2 tiltLimit = Vector2.zero;
    public Vector2 zoomLimit = new Vector2(0,100);
    public CoreCameraPositionLimitType positionLimitType = CoreCameraPositionLimitType.BOX;
    public Bounds positionLimitBoxBounds = new Bounds(Vector3.zero, Vector3.one * 50);
    public Vector3 positionLimitSphereCenter = Vector3.zero;
    public float positionLimitSphereRadius = 50;
    public float rotateScale = 1;
    public float tiltScale = 1;
    public float dragScale = 1;
    public float zoomScale = 1;
    public float flyScale = 1;
    public float flyDragScale = 1;
    public float flyZoomScale = 1;
    /// <summary>
    /// A zero width or height means full screen; Evaluate fills in the screen size for orbit types.
    /// </summary>
    public Rect screenRect = new Rect();
    public bool calculateZoomStepsByLimitDistance = true;
    public bool ignoreCameraInputManager = false;
    public bool adoptCenterTransformRotation = false;
    public bool allowTiltInRestrictedMode = false;
    public bool ignoreLimits = false;

    /// <summary>
    /// Half the world size that fills the screen at the current zoom, cached by Evaluate and used
    /// to turn drag into a world offset.
    /// </summary>
    private Vector2 fillScreenMulti;
    /// <summary>
    /// A limit equal to (0, 360) covers the whole circle, so Evaluate skips clamping for it.
    /// </summary>
    private Vector3 fullAngleLimit = new Vector3(0, 360);
    /// <summary>
    /// Set while a roll reset is pending; Evaluate clears it once roll reaches zero, and any rotate
    /// or tilt input in EvaluateInput cancels it.
    /// </summary>
    private bool tiltReset = false;

    /// <summary>
    /// Angles in this class's own order: x is yaw (Unity Y), y is pitch with the sign flipped
    /// (negated Unity X), z is roll. Example: (30, 10, 0) becomes Quaternion.Euler(-10, 30, 0).
    /// </summary>
    public Vector3 localEulerAngles {
        get {
            return _localEulerAngles;
        }
        set {
            _localEulerAngles = value;
            _localRotation = Quaternion.Euler(new Vector3(-value.y, value.x, value.z));
        }
    }

    /// <summary>
    /// Same axis mapping as localEulerAngles, but applied to the world rotation, which may include
    /// the center transform's rotation.
    /// </summary>
    public Vector3 eulerAngles {
        get {
            Vector3 fromRot = rotation.eulerAngles;
            return new Vector3(fromRot.y, -fromRot.x, fromRot.z);
        }
        set {
            rotation = Quaternion.Euler(new Vector3(-value.y, value.x, value.z));
        }
    }

    public Quaternion localRotation {
        get {
            return _localRotation;
        }
        set {
            _localRotation = value;
            // Maps Unity's Euler angles back into this class's order so the two stores agree; the
            // round trip can give different but equal angles, for example pitch returned in the
            // 0..360 range.
            _localEulerAngles = new Vector3(value.eulerAngles.y, -value.eulerAngles.x, value.eulerAngles.z);
        }
    }

    public Quaternion rotation {
        get {
            // The orbit is relative to the center object's rotation only for orbit types with
            // adoptCenterTransformRotation set and a centerTransform present; otherwise local and
            // world rotation are the same.
            return centerTransform != null && adoptCenterTransformRotation && isOrbit ? centerTransform.rotation * _localRotation : _localRotation;
        }
        set {
            if (centerTransform != null && adoptCenterTransformRotation && isOrbit) {
                // Removes the center's rotation first so the stored value stays local, and getting
                // rotation back returns the value that was set.
                localRotation = Quaternion.Inverse(centerTransform.rotation) * value;
            } else {
                localRotation = value;
            }
        }
    }

    public bool isOrbit {
        get {
            return cameraType == CoreCameraType.ORBIT_RESTRICTED || cameraType == CoreCameraType.ORBIT_FREE;
        }
    }

    public bool isFly {
        get {
            return cameraType == CoreCameraType.FLY_RESTRICTED || cameraType == CoreCameraType.FLY_FREE;
        }
    }

    //restrict check whether the camera has rotation limits
    public bool isRestricted {
        get {
            return cameraType == CoreCameraType.ORBIT_RESTRICTED || cameraType == CoreCameraType.FLY_RESTRICTED;
        }
    }

    public bool isFree {
        get {
            return cameraType == CoreCameraType.ORBIT_FREE || cameraType == CoreCameraType.FLY_FREE;
        }
    }

    /// <summary>
    /// Camera axes taken from the world rotation; EvaluateInput and Evaluate use them to move and
    /// to place the camera.
    /// </summary>
    private Vector3 forward {
        get {
            return rotation * Vector3.forward;
        }
    }

    private Vector3 right {
        get {
            return rotation * Vector3.right;
        }
    }

    private Vector3 up {
        get {
            return rotation * Vector3.up;
        }
    }

    /// <summary>
    /// Blends from toward to by t (0 gives from, 1 gives to) and returns a new object; neither
    /// input is changed. Fields that rules leave out keep from's values through the clone.
    /// </summary>
    public static CoreCameraValues Lerp(CoreCameraValues from, CoreCameraValues to, float t, CoreCameraTransitionRules rules = null) {
        if (rules == null) {
            rules = new CoreCameraTransitionRules();
        }
        float _t = 1 - t;
        CoreCameraValues newValues = from.CreateClone();
        // The center transform is cleared and only put back when both states orbit the same
        // adopted transform, so a blend between different frames of reference is not tied to
        // either object.
        newValues.centerTransform = null;
        bool orbitType = false;
        // Blending angles is allowed only when both states orbit and either neither one adopts a
        // center rotation or both adopt the same one. Any other pair, including orbit to fly,
        // falls back to blending world position and rotation as a free fly camera.
        if (from.isOrbit && to.isOrbit) {
            if (from.centerTransform != null && from.adoptCenterTransformRotation || to.centerTransform != null && to.adoptCenterTransformRotation) {
                if (from.centerTransform == to.centerTransform && from.adoptCenterTransformRotation && to.adoptCenterTransformRotation) {
                    orbitType = true;
                    newValues.centerTransform = from.centerTransform;
                }
            } else {
                orbitType = true;
            }
        }
        if (orbitType) {
            if (to.cameraType == CoreCameraType.ORBIT_RESTRICTED) {
                // A restricted orbit target is blended as free, so Evaluate does not clamp or
                // write back angles for the in-between state; other cases keep from's camera type.
                newValues.cameraType = CoreCameraType.ORBIT_FREE;
            }
            // From's angles go through GeometrySupplier.ModToNearestEuler against to's before the
            // linear blend.
            Vector3 newEuler = GeometrySupplier.ModToNearestEuler(from.eulerAngles, to.eulerAngles) * _t + to.eulerAngles * t;
            if (rules.applyRotation || rules.applyTilt) {
                newValues.eulerAngles = new Vector3(rules.applyRotation ? newEuler.x : newValues.eulerAngles.x,
                    rules.applyRotation ? newEuler.y : newValues.eulerAngles.y,
                    rules.applyTilt ? newEuler.z : newValues.eulerAngles.z);
            }
            if (rules.applyDrag) {
                newValues.drag = from.drag * _t + to.drag * t;
            }
            if (rules.applyZoom) {
                newValues.zoom = from.zoom * _t + to.zoom * t;
            }
            if (rules.applyCenter) {
                newValues.center = from.center * _t + to.center * t;
            }
        } else {
            newValues.cameraType = CoreCameraType.FLY_FREE;
            if (rules.applyPosition) {
                newValues.position = rules.applyPosition ? from.position * _t + to.position * t : from.position;
            }
            // Rotation uses a quaternion slerp of the world rotations, so it does not depend on
            // the two states' Euler orders or center frames.
            newValues.rotation = CQuat.Slerp(new CQuat(from.rotation), new CQuat(to.rotation), t, true).ToQuaternion();
        }
        if (rules.applyScale) {
            newValues.rotateScale = from.rotateScale * _t + to.rotateScale * t;
            newValues.tiltScale = from.tiltScale * _t + to.tiltScale * t;
            newValues.dragScale = from.dragScale * _t + to.dragScale * t;
            newValues.zoomScale = from.zoomScale * _t + to.zoomScale * t;
            newValues.flyScale = from.flyScale * _t + to.flyScale * t;
            newValues.flyDragScale = from.flyDragScale * _t + to.flyDragScale * t;
            newValues.flyZoomScale = from.flyZoomScale * _t + to.flyZoomScale * t;
        }
        // Angle limits only blend between two orbit or two fly states; otherwise from's limits
        // stay as cloned.
        if ((from.isOrbit && to.isOrbit) || (from.isFly && to.isFly)) {
            if (rules.applyRotationLimitX) {
                newValues.rotationLimitX = LerpAngleLimit(from.rotationLimitX, to.rotationLimitX, from.useRotationLimitX,
                    to.useRotationLimitX, from, to, t);
                newValues.useRotationLimitX = from.useRotationLimitX || to.useRotationLimitX;
            }
            if (rules.applyRotationLimitY) {
                newValues.rotationLimitY = LerpAngleLimit(from.rotationLimitY, to.rotationLimitY, from.useRotationLimitY,
                    to.useRotationLimitY, from, to, t);
                newValues.useRotationLimitY = from.useRotationLimitY || to.useRotationLimitY;
            }
            if (rules.applyTiltLimit) {
                newValues.tiltLimit = LerpAngleLimit(from.tiltLimit, to.tiltLimit, from.useTiltLimit, to.useTiltLimit,
                    from, to, t);
                newValues.useTiltLimit = from.useTiltLimit || to.useTiltLimit;
            }
        }
        if (rules.applyDragLimitX) {
            LimitLerp(ref newValues.useDragLimitX, ref newValues.dragLimitX, to.useDragLimitX, to.dragLimitX, t);
        }
        if (rules.applyDragLimitY) {
            LimitLerp(ref newValues.useDragLimitY, ref newValues.dragLimitY, to.useDragLimitY, to.dragLimitY, t);
        }
        if (rules.applyZoomLimit) {
            LimitLerp(ref newValues.useZoomLimit, ref newValues.zoomLimit, to.useZoomLimit, to.zoomLimit, t);
        }
        // The result always has drag and zoom limits switched off, so Evaluate does not clamp drag
        // or zoom of the in-between state, while the blended limit vectors are kept.
        newValues.useDragLimitX = false;
        newValues.useDragLimitY = false;
        newValues.useZoomLimit = false;
        return newValues;
    }

    /// <summary>
    /// When exactly one side has an active limit on a restricted type, that limit is widened toward
    /// the full circle; for example from limited and to free gives from's range at t = 0, growing
    /// to the full range at t = 1. The reverse case uses 1 - t so the range narrows onto to's
    /// limit. All other pairs blend the two ranges directly.
    /// </summary>
    private static Vector2 LerpAngleLimit(Vector2 fromLimit, Vector2 toLimit, bool useFromLimit, bool useToLimit, CoreCameraValues fromValues, CoreCameraValues toValues, float t) {
        if (fromValues.isRestricted && useFromLimit) {
            if (toValues.isFree || (toValues.isRestricted && !useToLimit)) {
                return GeometrySupplier.LerpToFullAngleRange(fromLimit.x, fromLimit.y, t);
            }
        }
        if (toValues.isRestricted && useToLimit) {
            if (fromValues.isFree || (fromValues.isRestricted && !useFromLimit)) {
                return GeometrySupplier.LerpToFullAngleRange(toLimit.x, toLimit.y, 1 - t);
            }
        }
        return GeometrySupplier.LerpAngleRange(fromLimit.x, fromLimit.y, toLimit.x, toLimit.y, t);
    }

    /// <summary>
    /// Blends a limit range in place. With equal flags both ends blend linearly. If only the target
    /// is on, the start is treated as (0, 360): t = 0.5 toward (-1, 1) gives (0, 180) + (-0.5, 0.5)
    /// = (-0.5, 180.5).
    /// </summary>
    private static void LimitLerp(ref bool limitFrom, ref Vector2 limitFromValue, bool limitTo, Vector2 limitToValue, float t) {
        if (limitFrom.Equals(limitTo)) {
            limitFromValue = limitFromValue * (1 - t) + (limitToValue * t);
        } else if (limitTo) {
            limitFromValue = new Vector2(0, 360 * (1 - t)) + (limitToValue * t);
        } else {
            // Only the source is on, so it widens toward (0, 360) and the flag stays on for the
            // blend: t = 0.25 from (0, 100) gives (0, 75) + (0, 90) = (0, 165).
            limitFromValue = (limitFromValue * (1 - t)) + new Vector2(0, 360 * t);
            limitFrom = true;
        }
    }

    /// <summary>
    /// Call after input or value changes and before reading position or rotation: it clamps, resets
    /// tilt, places an orbit camera and cleans up NaN or infinite positions. For orbit types it
    /// needs CoreCamera.instance with a Camera component.
    /// </summary>
    public void Evaluate() {
        rotationLimitX = GeometrySupplier.EulerMod360(rotationLimitX);
        rotationLimitY = GeometrySupplier.EulerMod360(rotationLimitY);
        tiltLimit = GeometrySupplier.EulerMod360(tiltLimit);
        bool pTiltReset = false;
        Vector3 euler = GeometrySupplier.EulerMod360(localEulerAngles);
        // Angle limits only apply to restricted types; free types keep their quaternion as is.
        if (!ignoreLimits && isRestricted) {
            if (useRotationLimitX && !rotationLimitX.Equals(fullAngleLimit)) {
                euler.x = GeometrySupplier.ClampAngle(euler.x, rotationLimitX.x, rotationLimitX.y);
            }
            if (useRotationLimitY && !rotationLimitY.Equals(fullAngleLimit)) {
                euler.y = GeometrySupplier.ClampAngle(euler.y, rotationLimitY.x, rotationLimitY.y);
            }
            if (useTiltLimit && !tiltLimit.Equals(fullAngleLimit)) {
                euler.z = GeometrySupplier.ClampAngle(euler.z, tiltLimit.x, tiltLimit.y);
            }
        }
        // Roll eases toward zero over frames. The factor is 1 - min(0.5, dt * 4): at dt = 0.02 it
        // is 0.92, so 10 degrees becomes 9.2; long frames shrink it by at most half. Below 0.1
        // degrees it snaps to 0, and the next call then clears tiltReset.
        if (tiltReset || (isRestricted && !allowTiltInRestrictedMode)) {
            if (euler.z != 0) {
                euler.z = GeometrySupplier.ModToNearestAngle(euler.z, 0) * Mathf.Clamp01(1 - Mathf.Min(0.5f, Time.unscaledDeltaTime * 4));
                if (Mathf.Abs(euler.z) < 0.1f) {
                    euler.z = 0;
                }
                euler.z = GeometrySupplier.AngleMod360(euler.z);
                // Marks that euler changed, so it is written back even for free types.
                pTiltReset = true;
            } else {
                tiltReset = false;
            }
        }
        if (!ignoreLimits) {
            if (useDragLimitX) {
                drag.x = Mathf.Clamp(drag.x, dragLimitX.x, dragLimitX.y);
            }
            if (useDragLimitY) {
                drag.y = Mathf.Clamp(drag.y, dragLimitY.x, dragLimitY.y);
            }
            // The upper zoom limit scales with the share of screen width the rect covers; a rect
            // half as wide as the screen allows half the maximum zoom.
            float screenMulti = 1;
            if (screenRect.width != 0) {
                screenMulti = screenRect.width / Screen.width;
            }
            if (useZoomLimit) {
                zoom = Mathf.Clamp(zoom, zoomLimit.x, zoomLimit.y * screenMulti);
            }
            if (isFly && usePositionLimit) {
                switch (positionLimitType) {
                    case CoreCameraPositionLimitType.BOX:
                    // Clamps each axis into the box.
                    position = Vector3.Max(Vector3.Min(position, positionLimitBoxBounds.max), positionLimitBoxBounds.min);
                    break;
                    case CoreCameraPositionLimitType.SPHERE:
                    if (Vector3.Distance(positionLimitSphereCenter, position) > positionLimitSphereRadius) {
                        // Points outside the sphere are moved back to its surface along the line
                        // from the center; points inside stay where they are.
                        position = positionLimitSphereCenter + ((position - positionLimitSphereCenter).normalized * positionLimitSphereRadius);
                    }
                    break;
                }
            }
        }
        // Free types only write angles back for a tilt reset, so their quaternion is not replaced
        // by a round trip through Euler angles.
        if (isRestricted || pTiltReset) {
            localEulerAngles = euler;
        }
        if (isOrbit) {
            if (centerTransform != null) {
                center = centerTransform.position;
            }
            // A zero width or height is replaced by the full screen size, which also stops the
            // divisions below from dividing by zero.
            if (screenRect.width == 0 || screenRect.height == 0) {
                screenRect.width = Screen.width;
                screenRect.height = Screen.height;
            }
            // Zoom is corrected for the rect width: a rect half the screen width doubles the
            // distance, e.g. zoom 10 gives 20, then the zoom limits apply again.
            var _zoom = zoom * Screen.width / screenRect.width;
            if (!ignoreLimits && useZoomLimit) {
                _zoom = Mathf.Clamp(_zoom, zoomLimit.x, zoomLimit.y);
            }
            fillScreenMulti = GeometrySupplier.GetWorldSizeToFillScreen(CoreCamera.instance.GetComponent<Camera>(),
                _zoom) * .5f;
            // Maps the rect center into -1..1 screen space, 0 being the screen center. Example:
            // screen width 1920 and rect center x 1440 give 1440 / 960 - 1 = 0.5.
            Vector2 screenRectCenter = new Vector2(((screenRect.center.x / (Screen.width * .5f)) - 1),
                screenRect.center.y / (Screen.height * .5f) - 1 );
            // Drag is scaled by the rect's share of the screen so the same drag moves a smaller
            // view less.
            Vector2 _drag = new Vector2(drag.x * screenRect.width / Screen.width, drag.y * screenRect.height / Screen.height);
            Vector2 dragModifier = screenRectCenter + _drag;
            // The camera sits _zoom units behind the center along its forward axis, shifted
            // sideways and up by the rect offset plus drag, each times half the world size that
            // fills the screen.
            position = center +
                forward * -_zoom +
                right * (-dragModifier.x * fillScreenMulti.x) +
                up * (-dragModifier.y * fillScreenMulti.y);
        }
        // Removes NaN or infinite parts, such as those left when the zoom or screen sizes divide
        // by zero, so one bad frame does not spread through later ones.
        if (float.IsNaN(position.x) || float.IsInfinity(position.x)) {
            position.x = 0;
        }
        if (float.IsNaN(position.y) || float.IsInfinity(position.y)) {
            position.y = 0;
        }
        if (float.IsNaN(position.z) || float.IsInfinity(position.z)) {
            position.z = 0;
        }
    }

    /// <summary>
    /// Reads the deltas and the tilt reset request from the input manager and forwards them.
    /// </summary>
    public void EvaluateInput(CoreCameraInputManager inputManager) {
        EvaluateInput(inputManager.rotateDelta, inputManager.tiltDelta, inputManager.dragDelta, inputManager.zoomDelta, inputManager.moveDelta, inputManager.resetTiltRequest);
    }

    /// <summary>
    /// Rotate and tilt deltas count in full turns: a delta of 1 times the scale adds 360 degrees.
    /// </summary>
    public void EvaluateInput(Vector2 rotateDelta, float tiltDelta, Vector2 dragDelta, float zoomDelta, Vector3 positionDelta, bool tiltReset = false) {
        if (isRestricted) {
            if (allowTiltInRestrictedMode) {
                float currentTilt = localEulerAngles.z;
                // When roll is allowed, the rotate delta is turned by the current roll angle so a
                // drag follows the rolled view; at roll 90 a pure x delta changes only y.
                localEulerAngles += new Vector3((Mathf.Cos(currentTilt * Mathf.Deg2Rad) * rotateDelta.x - Mathf.Sin(currentTilt * Mathf.Deg2Rad) * rotateDelta.y) * 360 * rotateScale,
                    (Mathf.Sin(currentTilt * Mathf.Deg2Rad) * rotateDelta.x + Mathf.Cos(currentTilt * Mathf.Deg2Rad) * rotateDelta.y) * 360 * rotateScale,
                    tiltDelta * 360 * tiltScale);
            } else {
                localEulerAngles += new Vector3(rotateDelta.x, rotateDelta.y) * 360 * rotateScale;
            }
        } else {
            // Free types multiply on the right, so the turn happens about the camera's own axes
            // and no limits apply.
            localRotation *= Quaternion.Euler(-rotateDelta.y * 360 * rotateScale, rotateDelta.x * 360 * rotateScale, tiltDelta * 360 * tiltScale);
        }
        // Any rotate or tilt input cancels a pending roll reset; this runs before a new request is
        // stored, so a request in the same call still starts a reset.
        if (this.tiltReset) {
            if (!rotateDelta.Equals(Vector2.zero) || tiltDelta != 0) {
                this.tiltReset = false;
            }
        }
        if (tiltReset) {
            this.tiltReset = true;
        }
        if (isOrbit) {
            // One zoom step is the width of the zoom limit range when that option is on, otherwise
            // 50. Example: limits (0, 100), zoomDelta 0.1, scale 1 lowers zoom by 10.
            zoom += -zoomDelta * zoomScale * ((useZoomLimit && calculateZoomStepsByLimitDistance) ? (zoomLimit.y - zoomLimit.x) : 50);
            drag += dragDelta * 2 * dragScale;
        } else if (isFly) {
            // Fly movement follows the camera's own axes; drag deltas are multiplied by the screen
            // size in pixels so they move the camera by screen distance.
            position += ((forward * positionDelta.z + right * positionDelta.x + up * positionDelta.y) * flyScale) * .25f;
            position += ((up * -dragDelta.y * Screen.height + right * -dragDelta.x * Screen.width) * flyDragScale) * .0625f;
            position += forward * zoomDelta * Screen.height * flyZoomScale * .1f;
        }
    }

    /// <summary>
    /// Makes a new object with fields copied one by one; centerTransform is shared, not duplicated,
    /// and screenRect and centerTransformID keep their defaults.
    /// </summary>
    public CoreCameraValues CreateClone() {
        CoreCameraValues clone = new CoreCameraValues();
        clone.calculateZoomStepsByLimitDistance = this.calculateZoomStepsByLimitDistance;
        clone.ignoreCameraInputManager = this.ignoreCameraInputManager;
        clone.adoptCenterTransformRotation = this.adoptCenterTransformRotation;
        clone.allowTiltInRestrictedMode = this.allowTiltInRestrictedMode;
        clone.ignoreLimits = this.ignoreLimits;
        clone.cameraType = this.cameraType;
        clone.position = new Vector3(position.x, position.y, position.z);
        clone.drag = new Vector2(drag.x, drag.y);
        clone.zoom = zoom;
        clone.center = new Vector3(center.x, center.y, center.z);
        clone.centerTransform = centerTransform;
        // Restricted types copy the Euler angles and others copy the quaternion; each setter
        // rebuilds the other store, so the copy keeps the form the type uses.
        if (isRestricted) {
            clone.localEulerAngles = localEulerAngles;
        } else {
            clone.localRotation = localRotation;
        }
        clone.useRotationLimitX = useRotationLimitX;
        clone.useRotationLimitY = useRotationLimitY;
        clone.useDragLimitX = useDragLimitX;
        clone.useDragLimitY = useDragLimitY;
        clone.useZoomLimit = useZoomLimit;
        clone.useTiltLimit = useTiltLimit;
        clone.usePositionLimit = usePositionLimit;
        clone.rotationLimitX = new Vector2(rotationLimitX.x, rotationLimitX.y);
        clone.rotationLimitY = new Vector2(rotationLimitY.x, rotationLimitY.y);
        clone.dragLimitX = new Vector2(dragLimitX.x, dragLimitX.y);
        clone.dragLimitY = new Vector2(dragLimitY.x, dragLimitY.y);
        clone.tiltLimit = new Vector2(tiltLimit.x, tiltLimit.y);
        clone.zoomLimit = new Vector2(zoomLimit.x, zoomLimit.y);
        clone.positionLimitType = positionLimitType;
        clone.positionLimitBoxBounds = new Bounds(new Vector3(positionLimitBoxBounds.center.x, positionLimitBoxBounds.center.y,
            positionLimitBoxBounds.center.z), new Vector3(positionLimitBoxBounds.size.x, positionLimitBoxBounds.size.y,
            positionLimitBoxBounds.size.z));
        clone.positionLimitSphereCenter = new Vector3(positionLimitSphereCenter.x, positionLimitSphereCenter.y,
            positionLimitSphereCenter.z);
        clone.positionLimitSphereRadius = positionLimitSphereRadius;
        clone.rotateScale = rotateScale;
        clone.zoomScale = zoomScale;
        clone.dragScale = dragScale;
        clone.tiltScale = tiltScale;
        clone.flyScale = flyScale;
        clone.flyDragScale = flyDragScale;
        clone.flyZoomScale = flyZoomScale;
        return clone;
    }

    /// <summary>
    /// Copies values into this object; cameraType is always taken, and every other group is copied
    /// only if its rule flag is set.
    /// </summary>
    public void AdoptValues(CoreCameraValues values, CoreCameraTransitionRules rules = null) {
        if (rules == null) {
            rules = new CoreCameraTransitionRules();
        }
        cameraType = values.cameraType;
        if (rules.applyRotation || rules.applyTilt) {
            // Copies local angles, not world rotation, so the result stays relative to whatever
            // center transform is set afterwards.
            localEulerAngles = new Vector3(rules.applyRotation ? values.localEulerAngles.x : localEulerAngles.x,
                rules.applyRotation ? values.localEulerAngles.y : localEulerAngles.y,
                rules.applyTilt ? values.localEulerAngles.z : localEulerAngles.z);
        }
        if (rules.applyDrag) {
            drag = new Vector2(values.drag.x, values.drag.y);
        }
        if (rules.applyZoom) {
            zoom = values.zoom;
        }
        if (rules.applyCenter) {
            center = new Vector3(values.center.x, values.center.y, values.center.z);
            // The center transform is copied together with center so the two stay consistent.
            centerTransform = values.centerTransform;
        }
        if (rules.applyPosition) {
            position = new Vector3(values.position.x, values.position.y, values.position.z);
        }
        if (rules.applyRotationLimitX) {
            useRotationLimitX = values.useRotationLimitX;
            rotationLimitX = new Vector2(values.rotationLimitX.x, values.rotationLimitX.y);
        }
        if (rules.applyRotationLimitY) {
            useRotationLimitY = values.useRotationLimitY;
            rotationLimitY = new Vector2(values.rotationLimitY.x, values.rotationLimitY.y);
        }
        if (rules.applyTiltLimit) {
            useTiltLimit = values.useTiltLimit;
            tiltLimit = new Vector2(values.tiltLimit.x, values.tiltLimit.y);
        }
        if (rules.applyDragLimitX) {
            useDragLimitX = values.useDragLimitX;
            dragLimitX = new Vector2(values.dragLimitX.x, values.dragLimitX.y);
        }
        if (rules.applyDragLimitY) {
            useDragLimitY = values.useDragLimitY;
            dragLimitY = new Vector2(values.dragLimitY.x, values.dragLimitY.y);
        }
        if (rules.applyZoomLimit) {
            useZoomLimit = values.useZoomLimit;
            zoomLimit = new Vector2(values.zoomLimit.x, values.zoomLimit.y);
        }
        if (rules.applyPositionLimit) {
            usePositionLimit = values.usePositionLimit;
            positionLimitType = values.positionLimitType;
            positionLimitBoxBounds = new Bounds(new Vector3(values.positionLimitBoxBounds.center.x, values.positionLimitBoxBounds.center.y,
                values.positionLimitBoxBounds.center.z), new Vector3(values.positionLimitBoxBounds.size.x, values.positionLimitBoxBounds.size.y,
                values.positionLimitBoxBounds.size.z));
            positionLimitSphereCenter = new Vector3(values.positionLimitSphereCenter.x, values.positionLimitSphereCenter.y,
                values.positionLimitSphereCenter.z);
            positionLimitSphereRadius = values.positionLimitSphereRadius;
        }
        if (rules.applyScale) {
            rotateScale = values.rotateScale;
            zoomScale = values.zoomScale;
            dragScale = values.dragScale;
            tiltScale = values.tiltScale;
            flyScale = values.flyScale;
            flyDragScale = values.flyDragScale;
            flyZoomScale = values.flyZoomScale;
        }
        if (rules.applyExtras) {
            calculateZoomStepsByLimitDistance = values.calculateZoomStepsByLimitDistance;
            ignoreCameraInputManager = values.ignoreCameraInputManager;
            adoptCenterTransformRotation = values.adoptCenterTransformRotation;
            allowTiltInRestrictedMode = values.allowTiltInRestrictedMode;
            ignoreLimits = values.ignoreLimits;
        }
    }

    /// <summary>
    /// Builds C# source that rebuilds these values when pasted into code; each helper adds a line
    /// starting with a newline.
    /// </summary>
    public string CreateCode() {
        string result = "CoreCameraValues newValues = new CoreCameraValues();";
        result += "\nnewValues.cameraType = " + typeof(CoreCameraType) + "." + cameraType + ";";
        result += CreateQuaternion("localRotation", localRotation);
        result += "\n//or:";
        // The rotation, localEulerAngles and eulerAngles forms are emitted behind comment marks,
        // since setting them as well would override localRotation.
        result += CreateQuaternion("rotation", rotation).Replace("\n", "\n//");
        result += CreateVector3("localEulerAngles", localEulerAngles).Replace("\n", "\n//");
        result += CreateVector3("eulerAngles", eulerAngles).Replace("\n", "\n//");
        result += CreateVector2("drag", drag);
        result += CreateFloat("zoom", zoom);
        result += CreateVector3("center", center);
        if (centerTransform == null) {
            result += "\nnewValues.centerTransform = null;";
        } else {
            // A scene object cannot be written as a literal, so a commented lookup by object name
            // is emitted instead.
            result += "\n//newValues.centerTransform = GameObject.Find(\"" + centerTransform.gameObject.name + "\").transform;";
        }
        result += CreateVector3("position", position);
        result += CreateBool("useRotationLimitX", useRotationLimitX);
        result += CreateBool("useRotationLimitY", useRotationLimitY);
        result += CreateBool("useTiltLimit", useTiltLimit);
        result += CreateBool("useDragLimitX", useDragLimitX);
        result += CreateBool("useDragLimitY", useDragLimitY);
        result += CreateBool("useZoomLimit", useZoomLimit);
        result += CreateBool("usePositionLimit", usePositionLimit);
        result += CreateVector2("rotationLimitX", rotationLimitX);
        result += CreateVector2("rotationLimitY", rotationLimitY);
        result += CreateVector2("tiltLimit", tiltLimit);
        result += CreateVector2("dragLimitX", dragLimitX);
        result += CreateVector2("dragLimitY", dragLimitY);
        result += CreateVector2("zoomLimit", zoomLimit);
        result += "\nnewValues.positionLimitType = " + typeof(CoreCameraPositionLimitType) + "." + positionLimitType + ";";
        // Invariant culture keeps a dot as the decimal separator whatever the machine's locale, so
        // the emitted numbers compile.
        result += "\nnewValues.positionLimitBoxBounds = new Bounds(new Vector3(" + positionLimitBoxBounds.center.x.ToString(CultureInfo.InvariantCulture) + "f, " +
            positionLimitBoxBounds.center.y.ToString(CultureInfo.InvariantCulture) + "f, " + positionLimitBoxBounds.center.z.ToString(CultureInfo.InvariantCulture) + "f), new Vector3(" +
            positionLimitBoxBounds.size.x.ToString(CultureInfo.InvariantCulture) + "f, " + positionLimitBoxBounds.size.y.ToString(CultureInfo.InvariantCulture) + "f, " + positionLimitBoxBounds.size.z.ToString(CultureInfo.InvariantCulture) + "f));";
        result += CreateVector3("positionLimitSphereCenter", positionLimitSphereCenter);
        result += CreateFloat("positionLimitSphereRadius", positionLimitSphereRadius);
        result += CreateFloat("rotateScale", rotateScale);
        result += CreateFloat("zoomScale", zoomScale);
        result += CreateFloat("dragScale", dragScale);
        result += CreateFloat("tiltScale", tiltScale);
        result += CreateFloat("flyScale", flyScale);
        result += CreateFloat("flyDragScale", flyDragScale);
        result += CreateFloat("flyZoomScale", flyZoomScale);
        result += CreateBool("calculateZoomStepsByLimitDistance", calculateZoomStepsByLimitDistance);
        result += CreateBool("ignoreCameraInputManager", ignoreCameraInputManager);
        result += CreateBool("adoptCenterTransformRotation", adoptCenterTransformRotation);
        result += CreateBool("allowTiltInRestrictedMode", allowTiltInRestrictedMode);
        result += CreateBool("ignoreLimits", ignoreLimits);
        return result;
    }

    private string CreateBool(string name, bool boolValue) {
        return "\nnewValues." + name + " = " + (boolValue ? "true" : "false") + ";";
    }

    /// <summary>
    /// Appends "f" so the literal compiles as a float.
    /// </summary>
    private string CreateFloat(string name, float floatValue) {
        return "\nnewValues." + name + " = " + floatValue.ToString(CultureInfo.InvariantCulture) + "f;";
    }

    private string CreateVector2(string name, Vector2 vector2Value) {
        return "\nnewValues." + name + " = new Vector2(" + vector2Value.x.ToString(CultureInfo.InvariantCulture) + "f, " + vector2Value.y.ToString(CultureInfo.InvariantCulture) + "f);";
    }

    private string CreateVector3(string name, Vector3 vector3Value) {
        return "\nnewValues." + name + " = new Vector3(" + vector3Value.x.ToString(CultureInfo.InvariantCulture) + "f, " + vector3Value.y.ToString(CultureInfo.InvariantCulture) + "f, " + vector3Value.z.ToString(CultureInfo.InvariantCulture) + "f);";
    }

    /// <summary>
    /// Writes the raw x, y, z and w components, not angles.
    /// </summary>
    private string CreateQuaternion(string name, Quaternion qValue) {
        return "\nnewValues." + name + " = new Quaternion(" + qValue.x.ToString(CultureInfo.InvariantCulture) + "f, " + qValue.y.ToString(CultureInfo.InvariantCulture) + "f, " + qValue.z.ToString(CultureInfo.InvariantCulture) + "f, " + qValue.w.ToString(CultureInfo.InvariantCulture) + "f);";
    }
}
