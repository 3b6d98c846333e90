/*
 * Pairs the Route list of a transit route response with its Notice list.
 */
using System.Collections.Generic;

namespace myDepartures.Model_HereAPI2
{
    public class TransitRouteResponse
    {
        public List<Route> Routes { get; set; }
        public List<Notice> Notices { get; set; }
    }
}
