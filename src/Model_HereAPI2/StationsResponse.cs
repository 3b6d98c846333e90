/*
 * Pairs the Station list of a stations response with its Notice list.
 */
using System.Collections.Generic;

namespace myDepartures.Model_HereAPI2
{
    public class StationsResponse
    {
        public List<Station> Stations { get; set; }
        public List<Notice> Notices { get; set; }
    }
}
