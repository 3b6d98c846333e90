/*
 * Wraps the list of Board objects from a departures response; the list stays null until set.
 */
using System.Collections.Generic;

namespace myDepartures.Model_HereAPI2
{
    public class NextDepartureResponse
    {
        public List<Board> boards { get; set; }
    }
}
