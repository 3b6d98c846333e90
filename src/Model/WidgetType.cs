namespace myDepartures.Model
{
    /// <summary>
    /// Kinds of card on the main page; the values are the list's view types.
    /// </summary>
    public enum WidgetType
    {
        Empty = 0,
        Departures = 1,
        Route = 2
    }
}
