public enum BluetoothState { NOT_FOUND, CONNECTED }

public enum CoreMarkerDisplayType { NONE, ALL }

public enum IMGFormat { Tga, Jpg }

public enum MeshShapeType { Fill, Tube, Box, Ribbon }
