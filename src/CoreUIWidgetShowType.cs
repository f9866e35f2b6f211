/// <summary>
/// Which display levels keep a widget visible under UpdateDisplay.
/// </summary>
public enum CoreUIWidgetShowType {  OnlyFull, MediumAndFull, Always }
