namespace myDepartures
{
    /// <summary>
    /// Stored settings of the app as a whole. VersionNumber is the version code saved on each
    /// pause; 0 means the app has not run before.
    /// </summary>
    public class Configuration
    {
        public int VersionNumber { get; set; }
    }
}
