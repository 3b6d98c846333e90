using Newtonsoft.Json;
using System.Collections.Generic;

namespace myDepartures.Model_GoogleAPI
{
    /// <summary>
    /// Answer of the place search: the places found, the status ("OK", "ZERO_RESULTS", ...) and
    /// the service's message when it refused.
    /// </summary>
    public class PlaceResponse
    {
        public List<Candidate> Candidates { get; set; }

        public string Status { get; set; }

        [JsonProperty("error_message")]
        public string ErrorMessage { get; set; }
    }
}
