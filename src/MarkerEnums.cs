/// <summary>
/// Marker display switch and the single event marker icon.
/// </summary>
public enum MarkerDisplayType { NONE, ALL }

public enum EventMarkerIcon { CAMERA }
