/*
 * A latitude and longitude pair, which Newtonsoft.Json maps from the JSON fields lat and lng. The
 * empty constructor leaves both values at 0 until they are set.
 */
using Newtonsoft.Json;

namespace myDepartures.Model_GoogleAPI
{
    public class Location
    {
        public Location()
        {
        }

        public Location(double latitude, double longitude)
        {
            Latitude = latitude;
            Longitude = longitude;
        }

        [JsonProperty("lat")]
        public double Latitude { get; set; }

        [JsonProperty("lng")]
        public double Longitude { get; set; }
    }
}
