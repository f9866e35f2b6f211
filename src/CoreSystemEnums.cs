/// <summary>
/// Small enumerations for Bluetooth state, marker display, image format and mesh shape.
/// </summary>
public enum BluetoothState { NOT_FOUND, CONNECTED }

public enum CoreMarkerDisplayType { NONE, ALL, DISABLED, kWorldspaceFad, kWorldspaceTag }

public enum IMGFormat { Tga, Jpg }

public enum MeshShapeType { Fill, Tube, Box, Ribbon }
