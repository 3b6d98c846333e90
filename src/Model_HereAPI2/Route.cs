using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;

namespace myDepartures.Model_HereAPI2
{
    /// <summary>
    /// One trip between two places, as its sections in order.
    /// </summary>
    public class Route
    {
        public List<Section> Sections { get; set; } = new List<Section>();

        /// <summary>
        /// The rides only, walks left out.
        /// </summary>
        [JsonIgnore]
        public List<Section> SectionsTransitOnly => Sections.Where(x => x.Type == "transit").ToList();

        /// <summary>
        /// When the trip starts, its first walk included.
        /// </summary>
        [JsonIgnore]
        public DateTime DepartureTime => Sections.First().Departure.Time;

        [JsonIgnore]
        public DateTime ArrivalTime => Sections.Last().Arrival.Time;

        [JsonIgnore]
        public TimeSpan Duration => ArrivalTime - DepartureTime;

        /// <summary>
        /// The trip's times, e.g. "8:05 - 8:41".
        /// </summary>
        [JsonIgnore]
        public string RouteName => DepartureTime.ToShortTimeString() + " - " + ArrivalTime.ToShortTimeString();

        /// <summary>
        /// The stations passed: where each ride starts, and where the last one ends.
        /// </summary>
        [JsonIgnore]
        public List<string> StationNames
        {
            get
            {
                var rides = SectionsTransitOnly;
                var names = rides.Select(x => x.Departure.Place?.Name).ToList();
                if (rides.Count > 0)
                {
                    names.Add(rides.Last().Arrival.Place?.Name);
                }
                return names;
            }
        }
    }
}
