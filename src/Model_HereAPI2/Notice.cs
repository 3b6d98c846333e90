namespace myDepartures.Model_HereAPI2
{
    /// <summary>
    /// A message the service adds when it could not fully answer, e.g. no route found.
    /// </summary>
    public class Notice
    {
        public string Title { get; set; }
        public string Code { get; set; }
    }
}
