namespace myDepartures.Model_HereAPI2
{
    /// <summary>
    /// One leg of a trip: a ride on a line ("transit") or a walk ("pedestrian").
    /// </summary>
    public class Section
    {
        public string Type { get; set; }
        public Departure Departure { get; set; }
        public Departure Arrival { get; set; }
        public Transport Transport { get; set; }
    }
}
