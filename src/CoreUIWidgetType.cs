/// <summary>
/// Widget categories; Information and Control each follow their own global level.
/// </summary>
public enum CoreUIWidgetType
{
    Unknown, Information, Control
}
