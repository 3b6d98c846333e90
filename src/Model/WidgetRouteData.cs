using myDepartures.Model_HereAPI2;
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Linq;

namespace myDepartures.Model
{
    /// <summary>
    /// Widget settings for a route: the trips found between the departure and the arrival place.
    /// The list instance is kept for the board's life, so adapters holding it see every refill.
    /// </summary>
    public class WidgetRouteData : WidgetBaseData
    {
        public List<Route> Routes { get; } = new List<Route>();

        /// <summary>
        /// The station the first trip boards at, else the searched departure text.
        /// </summary>
        [JsonIgnore]
        public string DepartureName => Routes.FirstOrDefault()?.SectionsTransitOnly.FirstOrDefault()?.Departure?.Place?.Name ?? SearchStringDeparture;

        /// <summary>
        /// The station the first trip leaves the transit at, else the searched arrival text.
        /// </summary>
        [JsonIgnore]
        public string ArrivalName => Routes.FirstOrDefault()?.SectionsTransitOnly.LastOrDefault()?.Arrival?.Place?.Name ?? SearchStringArrival;

        /// <summary>
        /// "Departure - Arrival", or empty while neither end is known.
        /// </summary>
        public override string Name
        {
            get
            {
                if (string.IsNullOrEmpty(DepartureName) && string.IsNullOrEmpty(ArrivalName))
                {
                    return string.Empty;
                }
                return $"{DepartureName} - {ArrivalName}";
            }
        }
    }
}
