/// <summary>
/// Marker subtype that carries an event name and an icon choice.
/// </summary>
public class EventMarker : Marker
{

    public string eventName;
    public EventMarkerIcon symbol;
}
