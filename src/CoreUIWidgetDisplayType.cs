/// <summary>
/// Widget detail levels, ordered from fully shown to hidden.
/// </summary>
public enum CoreUIWidgetDisplayType { Full, Medium, Minimal, Hidden }
