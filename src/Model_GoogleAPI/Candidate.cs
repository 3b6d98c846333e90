/*
 * Holds the Geometry of a single candidate, and nothing else.
 */
namespace myDepartures.Model_GoogleAPI
{
    public class Candidate
    {
        public Geometry Geometry { get; set; }
    }
}
