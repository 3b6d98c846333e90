using myDepartures.Model_HereAPI2;

namespace myDepartures.Model
{
    /// <summary>
    /// One line chosen on one station of a departures board.
    /// </summary>
    public class TransportIdentifier
    {
        public string Headsign { get; set; }
        public TransitModes Mode { get; set; }
        public TransitModesSimple ModesSimple { get; set; }
        public string Name { get; set; }
        public string StationID { get; set; }
        public string Color { get; set; }
    }
}
