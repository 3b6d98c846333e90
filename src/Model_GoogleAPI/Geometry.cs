using Newtonsoft.Json;

namespace myDepartures.Model_GoogleAPI
{
    public class Geometry
    {
        public Location Location { get; set; }

        /// <summary>
        /// A point on the globe; (0,0) is taken as no point, as the map and location code do.
        /// </summary>
        [JsonIgnore]
        public bool IsValidLocation => Location != null
            && Location.Latitude >= -90 && Location.Latitude <= 90
            && Location.Longitude >= -180 && Location.Longitude <= 180
            && !(Location.Latitude == 0 && Location.Longitude == 0);
    }
}
