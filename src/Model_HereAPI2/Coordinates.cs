namespace myDepartures.Model_HereAPI2
{
    /// <summary>
    /// A point as the transit service gives it.
    /// </summary>
    public class Coordinates
    {
        public double Lat { get; set; }
        public double Lng { get; set; }
    }
}
