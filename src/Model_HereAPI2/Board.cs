using System.Collections.Generic;

namespace myDepartures.Model_HereAPI2
{
    /// <summary>
    /// The next departures from one station.
    /// </summary>
    public class Board
    {
        public Place Place { get; set; }
        public List<Departure> Departures { get; set; }
    }
}
