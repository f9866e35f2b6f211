/// <summary>
/// Enumerations for camera position limit shapes and camera movement modes.
/// </summary>
public enum CoreCameraPositionLimitType { SPHERE, BOX }

public enum CoreCameraType { ORBIT_RESTRICTED, ORBIT_FREE, FLY_RESTRICTED, FLY_FREE }
