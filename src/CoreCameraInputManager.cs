/*
 * Buffers camera input from two sources, User* calls and Override* calls, and once per frame in
 * LateUpdate turns the buffer of the source selected for each channel into the public rotate,
 * move, drag, zoom, tilt and reset-tilt values. User* calls are ignored while the static lockAll
 * is set; Override* calls always accumulate. Calls within a frame add up, and LateUpdate consumes
 * the sums and clears every buffer and got-flag, so input must arrive before LateUpdate each
 * frame. A channel without fresh input either eases out or drops to zero.
 */
using UnityEngine;

public class CoreCameraInputManager : MonoBehaviour
{
    public static bool lockAll;

    /// <summary>
    /// Per-frame sums for each source; LateUpdate takes a sum as the new output and resets it to
    /// zero.
    /// </summary>
    float userZoomDelta = 0;
    Vector2 userRotateDelta = Vector2.zero;
    Vector2 userDragDelta = Vector2.zero;
    Vector3 userMoveDelta = Vector2.zero;
    float userTiltDelta = 0;
    float overrideZoomDelta = 0;
    Vector2 overrideRotateDelta = Vector2.zero;
    Vector2 overrideDragDelta = Vector2.zero;
    Vector3 overrideMoveDelta = Vector2.zero;
    float overrideTiltDelta = 0;
    /// <summary>
    /// Ease-out multiplies the previous delta by 1 - speed * unscaled frame time, but not below 0,
    /// on each frame without input; a speed of 10 at 60 fps keeps about 83% per frame.
    /// </summary>
    public bool rotateEaseOut = true; //if no info is given, continue rotating but gradually stop at a high speed
    public bool moveEaseOut = true; //if no info is given, continue rotating but gradually stop
    public bool dragEaseOut = true; //if no info is given, continue rotating but gradually stop
    /// <summary>
    /// Zoom and tilt ease-out start off, so those outputs drop to 0 on the first frame without
    /// input.
    /// </summary>
    public bool zoomEaseOut;
    public bool tiltEaseOut;
    public float rotateEaseOutSpeed = 10;
    public float moveEaseOutSpeed = 10;
    public float dragEaseOutSpeed = 10;
    public float zoomEaseOutSpeed = 10;
    public float tiltEaseOutSpeed = 10;
    /// <summary>
    /// Per-channel locks are applied after the source is read, so the output is zeroed even when
    /// input arrived, and the buffered sum is still consumed.
    /// </summary>
    public bool lockRotate = false;
    public bool lockMove = false;
    public bool lockDrag = false;
    public bool lockZoom = false;
    public bool lockTilt = false;
    public bool lockResetTilt = false;
    /// <summary>
    /// Each flag marks that a buffer received calls this frame, which separates a frame with zero
    /// net input, such as +1 then -1, from a frame with no input; only the latter eases out.
    /// </summary>
    private bool gotUserRotateInfo = false;
    private bool gotUserMoveInfo = false;
    private bool gotUserDragInfo = false;
    private bool gotUserZoomInfo = false;
    private bool gotUserTiltInfo = false;
    private bool gotUserResetTiltInfo = false;
    private bool gotOverrideRotateInfo = false;
    private bool gotOverrideMoveInfo = false;
    private bool gotOverrideDragInfo = false;
    private bool gotOverrideZoomInfo = false;
    private bool gotOverrideTiltInfo = false;
    private bool gotOverrideResetTiltInfo = false;
    /// <summary>
    /// Selects which source drives each channel; the buffer of the unselected source is not read,
    /// and LateUpdate clears it.
    /// </summary>
    public InputType rotateType;
    public InputType dragType;
    public InputType zoomType;
    public InputType tiltType;
    public InputType moveType;
    public InputType resetTiltType;

    /// <summary>
    /// These fields are written only by LateUpdate and are exposed read-only through the properties
    /// below.
    /// </summary>
    [SerializeField]
    Vector2 _rotateDelta;
    [SerializeField]
    Vector3 _moveDelta;
    [SerializeField]
    Vector2 _dragDelta;
    [SerializeField]
    float _zoomDelta;
    [SerializeField]
    float _tiltDelta;
    [SerializeField]
    bool _resetTiltRequest;

    public Vector2 rotateDelta
    {
        get { return _rotateDelta; }
    }

    public Vector3 moveDelta
    {
        get { return _moveDelta; }
    }

    public Vector2 dragDelta
    {
        get { return _dragDelta; }
    }

    public float zoomDelta
    {
        get { return _zoomDelta; }
    }

    public float tiltDelta
    {
        get { return _tiltDelta; }
    }

    public bool resetTiltRequest
    {
        get { return _resetTiltRequest; }
    }

    /// <summary>
    /// sets input type for all input types.
    /// </summary>
    /// <param name="type">User is default.</param>
    public void SetAllTypes(InputType type)
    {
        rotateType = type;
        dragType = type;
        zoomType = type;
        tiltType = type;
        moveType = type;
        resetTiltType = type;
    }

    /// <summary>
    /// Values add rather than replace, so calls of 3 and 2 in one frame give a rotateDelta.x of 5.
    /// </summary>
    public void UserRotateHorizontal(float value)
    {
        if (lockAll)
            return;
        userRotateDelta.x += value;
        gotUserRotateInfo = true;
    }


    public void UserRotateVertical(float value)
    {
        if (lockAll)
            return;
        userRotateDelta.y += value;
        gotUserRotateInfo = true;
    }

    public void UserMoveHorizontal(float value)
    {
        if (lockAll)
            return;
        userMoveDelta.x += value;
        gotUserMoveInfo = true;
    }

    public void UserMoveVertical(float value)
    {
        if (lockAll)
            return;
        userMoveDelta.y += value;
        gotUserMoveInfo = true;
    }

    /// <summary>
    /// Forward motion goes into z; move is the only channel with three components.
    /// </summary>
    public void UserMoveForward(float value)
    {
        if (lockAll)
            return;
        userMoveDelta.z += value;
        gotUserMoveInfo = true;
    }

    public void UserDragHorizontal(float value)
    {
        if (lockAll)
            return;
        userDragDelta.x += value;
        gotUserDragInfo = true;
    }

    public void UserDragVertical(float value)
    {
        if (lockAll)
            return;
        userDragDelta.y += value;
        gotUserDragInfo = true;
    }

    public void UserZoom(float value)
    {
        if (lockAll)
            return;
        userZoomDelta += value;
        gotUserZoomInfo = true;
    }

    public void UserTilt(float value)
    {
        if (lockAll)
            return;
        userTiltDelta += value;
        gotUserTiltInfo = true;
    }

    /// <summary>
    /// This is a flag only: it carries no amount and lasts for a single LateUpdate.
    /// </summary>
    public void UserResetTilt()
    {
        if (lockAll)
            return;
        gotUserResetTiltInfo = true;
    }

    /// <summary>
    /// Override calls skip the lockAll check here; under lockAll, LateUpdate clears their buffer
    /// unread and lets the output ease out.
    /// </summary>
    public void OverrideRotateHorizontal(float value)
    {
        overrideRotateDelta.x += value;
        gotOverrideRotateInfo = true;
    }

    public void OverrideRotateVertical(float value)
    {
        overrideRotateDelta.y += value;
        gotOverrideRotateInfo = true;
    }

    public void OverrideMoveHorizontal(float value)
    {
        overrideMoveDelta.x += value;
        gotOverrideMoveInfo = true;
    }

    public void OverrideMoveVertical(float value)
    {
        overrideMoveDelta.y += value;
        gotOverrideMoveInfo = true;
    }

    public void OverrideMoveForward(float value)
    {
        overrideMoveDelta.z += value;
        gotOverrideMoveInfo = true;
    }

    public void OverrideDragHorizontal(float value)
    {
        overrideDragDelta.x += value;
        gotOverrideDragInfo = true;
    }

    public void OverrideDragVertical(float value)
    {
        overrideDragDelta.y += value;
        gotOverrideDragInfo = true;
    }

    public void OverrideZoom(float value)
    {
        overrideZoomDelta += value;
        gotOverrideZoomInfo = true;
    }

    public void OverrideTilt(float value)
    {
        overrideTiltDelta += value;
        gotOverrideTiltInfo = true;
    }

    public void OverrideResetTilt()
    {
        gotOverrideResetTiltInfo = true;
    }

    public void LateUpdate()
    {
        // Drag, zoom or tilt input this frame discards any user rotation, so a gesture that also
        // reports rotation counts only as the other action; override rotation is unaffected.
        if (gotUserDragInfo || gotUserZoomInfo || gotUserTiltInfo)
        {
            gotUserRotateInfo = false;
            userRotateDelta = Vector2.zero;
        }

        // Unscaled time keeps ease-out running when Time.timeScale is 0 or reduced.
        float deltaTime = Time.unscaledDeltaTime;

        switch (rotateType)
        {
            case InputType.USER:
                {
                    // Fresh input replaces the output outright and empties the buffer. Otherwise
                    // the previous output is scaled: with ease-out on, 5 becomes about 4.17 at 60
                    // fps and a speed of 10; with it off, the factor is 0.
                    if (gotUserRotateInfo && !lockAll)
                    {
                        _rotateDelta = userRotateDelta;
                        userRotateDelta = Vector2.zero;
                    }
                    else
                        _rotateDelta *= rotateEaseOut ? Mathf.Max(0, 1 - rotateEaseOutSpeed * deltaTime) : 0;
                    break;
                }

            case InputType.OVERRIDE:
                {
                    if (gotOverrideRotateInfo && !lockAll)
                    {
                        _rotateDelta = overrideRotateDelta;
                        overrideRotateDelta = Vector2.zero;
                    }
                    else
                        _rotateDelta *= rotateEaseOut ? Mathf.Max(0, 1 - rotateEaseOutSpeed * deltaTime) : 0;
                    break;
                }
        }
        // Locking after the read means a locked channel still drains its buffer rather than
        // keeping the input for later.
        if (lockRotate)
            _rotateDelta = Vector2.zero;

        switch (moveType)
        {
            case InputType.USER:
                {
                    if (gotUserMoveInfo && !lockAll)
                    {
                        _moveDelta = userMoveDelta;
                        userMoveDelta = Vector3.zero;
                    }
                    else
                        _moveDelta *= moveEaseOut ? Mathf.Max(0, 1 - moveEaseOutSpeed * deltaTime) : 0;
                    break;
                }

            case InputType.OVERRIDE:
                {
                    if (gotOverrideMoveInfo && !lockAll)
                    {
                        _moveDelta = overrideMoveDelta;
                        overrideMoveDelta = Vector3.zero;
                    }
                    else
                        _moveDelta *= moveEaseOut ? Mathf.Max(0, 1 - moveEaseOutSpeed * deltaTime) : 0;
                    break;
                }
        }
        // The Vector2 zero converts to a Vector3 with z equal to 0, so forward movement is cleared
        // as well.
        if (lockMove)
            _moveDelta = Vector2.zero;

        switch (dragType)
        {
            case InputType.USER:
                {
                    if (gotUserDragInfo && !lockAll)
                    {
                        _dragDelta = userDragDelta;
                        userDragDelta = Vector2.zero;
                    }
                    else
                        _dragDelta *= dragEaseOut ? Mathf.Max(0, 1 - dragEaseOutSpeed * deltaTime) : 0;
                    break;
                }

            case InputType.OVERRIDE:
                {
                    if (gotOverrideDragInfo && !lockAll)
                    {
                        _dragDelta = overrideDragDelta;
                        overrideDragDelta = Vector2.zero;
                    }
                    else
                        _dragDelta *= dragEaseOut ? Mathf.Max(0, 1 - dragEaseOutSpeed * deltaTime) : 0;
                    break;
                }
        }
        if (lockDrag)
            _dragDelta = Vector2.zero;

        // Zoom follows the same replace-or-decay rule as rotate, using its own ease-out flag and
        // speed.
        switch (zoomType)
        {
            case InputType.USER:
                {
                    if (gotUserZoomInfo && !lockAll)
                    {
                        _zoomDelta = userZoomDelta;
                        userZoomDelta = 0;
                    }
                    else
                        _zoomDelta *= zoomEaseOut ? Mathf.Max(0, 1 - zoomEaseOutSpeed * deltaTime) : 0;
                    break;
                }

            case InputType.OVERRIDE:
                {
                    if (gotOverrideZoomInfo && !lockAll)
                    {
                        _zoomDelta = overrideZoomDelta;
                        overrideZoomDelta = 0;
                    }
                    else
                        _zoomDelta *= zoomEaseOut ? Mathf.Max(0, 1 - zoomEaseOutSpeed * deltaTime) : 0;
                    break;
                }
        }
        if (lockZoom)
            _zoomDelta = 0;

        switch (tiltType)
        {
            case InputType.USER:
                {
                    if (gotUserTiltInfo && !lockAll)
                    {
                        _tiltDelta = userTiltDelta;
                        userTiltDelta = 0;
                    }
                    else
                        _tiltDelta *= tiltEaseOut ? Mathf.Max(0, 1 - tiltEaseOutSpeed * deltaTime) : 0;
                    break;
                }

            case InputType.OVERRIDE:
                {
                    if (gotOverrideTiltInfo && !lockAll)
                    {
                        _tiltDelta = overrideTiltDelta;
                        overrideTiltDelta = 0;
                    }
                    else
                        _tiltDelta *= tiltEaseOut ? Mathf.Max(0, 1 - tiltEaseOutSpeed * deltaTime) : 0;
                    break;
                }
        }
        if (lockTilt)
            _tiltDelta = 0;

        // Under lockAll no request is read, so resetTiltRequest is false.
        if (!lockAll)
        {
            switch (resetTiltType)
            {
                case InputType.USER:
                    {
                        // A request made at any point in the frame reads true for this LateUpdate
                        // only, because the flags are cleared below.
                        _resetTiltRequest = gotUserResetTiltInfo;
                        break;
                    }

                case InputType.OVERRIDE:
                    {
                        _resetTiltRequest = gotOverrideResetTiltInfo;
                        break;
                    }
            }
        }
        else
            _resetTiltRequest = false;
        if (lockResetTilt)
            _resetTiltRequest = false;

        // Every flag and buffer is cleared each frame, including those of the unselected source,
        // so held input must be sent again each frame to count.
        gotUserRotateInfo = false;
        gotUserMoveInfo = false;
        gotUserDragInfo = false;
        gotUserZoomInfo = false;
        gotUserTiltInfo = false;
        gotUserResetTiltInfo = false;
        gotOverrideRotateInfo = false;
        gotOverrideMoveInfo = false;
        gotOverrideDragInfo = false;
        gotOverrideZoomInfo = false;
        gotOverrideTiltInfo = false;
        gotOverrideResetTiltInfo = false;
        userRotateDelta = Vector2.zero;
        userMoveDelta = Vector3.zero;
        userDragDelta = Vector2.zero;
        userZoomDelta = 0;
        userTiltDelta = 0;
        overrideRotateDelta = Vector2.zero;
        overrideMoveDelta = Vector3.zero;
        overrideDragDelta = Vector2.zero;
        overrideZoomDelta = 0;
        overrideTiltDelta = 0;
    }

    /// <summary>
    /// USER reads the User* calls and OVERRIDE reads the Override* calls; USER, as the zero value,
    /// is the default for every channel.
    /// </summary>
    public enum InputType
    {
        USER,
        OVERRIDE
    }
}
