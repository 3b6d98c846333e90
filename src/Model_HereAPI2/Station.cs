using Newtonsoft.Json;
using System.Collections.Generic;
using System.Linq;

namespace myDepartures.Model_HereAPI2
{
    /// <summary>
    /// A station with the lines that serve it.
    /// </summary>
    public class Station
    {
        public Place Place { get; set; }

        public List<Transport> Transports { get; set; }

        /// <summary>
        /// A station is on the board while at least one of its lines is.
        /// </summary>
        [JsonIgnore]
        public bool IsEnbledOnWidget => Transports?.Any(x => x.IsEnbledOnWidget) == true;

        /// <summary>
        /// The editor shows the station's lines for choosing while this is set.
        /// </summary>
        [JsonIgnore]
        public bool FilterMode { get; set; }
    }
}
