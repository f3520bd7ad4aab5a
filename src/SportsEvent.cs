/// <summary>
/// One raised event with its payload.
/// </summary>
public class SportsEvent
{
    /// <summary>
    /// The kind of event.
    /// </summary>
    public SportsEvents EventType { get; private set; }

    /// <summary>
    /// The payload: an int, int[], string, string[] or null, depending on the event.
    /// </summary>
    public object EventObject { get; private set; }

    /// <summary>
    /// An event of a type with its payload.
    /// </summary>
    public SportsEvent(SportsEvents eventType, object eventObject)
    {
        EventType = eventType;
        EventObject = eventObject;
    }
}
