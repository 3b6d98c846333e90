namespace myDepartures.Model_HereAPI2
{
    /// <summary>
    /// A station or a plain point; stations carry the id that departures are asked by.
    /// </summary>
    public class Place
    {
        public string Name { get; set; }
        public string Type { get; set; }
        public string Id { get; set; }
        public Coordinates Location { get; set; }
    }
}
