using System;

namespace myDepartures.Model_HereAPI2
{
    /// <summary>
    /// A departure on a board (time, delay in seconds, line), or one end of a trip's section (time
    /// and place).
    /// </summary>
    public class Departure
    {
        public DateTime Time { get; set; }
        public int Delay { get; set; }
        public Transport Transport { get; set; }
        public Place Place { get; set; }
    }
}
