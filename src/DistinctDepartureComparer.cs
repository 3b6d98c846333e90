/*
 * Equality comparer that treats two transports as equal when name, headsign and mode all match.
 */
using System.Collections.Generic;
using myDepartures.Model_HereAPI2;

namespace myDepartures
{
    public class DistinctDepartureComparer : IEqualityComparer<Transport>
    {
        public bool Equals(Transport x, Transport y)
        {
            return x.Name == y.Name && x.Headsign == y.Headsign && x.Mode == y.Mode;
        }

        public int GetHashCode(Transport obj)
        {
            unchecked // overflow ist ok
            {
                // XOR of the three field hashes, so transports equal under Equals always hash
                // alike.
                return obj.Name.GetHashCode() ^ obj.Headsign.GetHashCode() ^ obj.Mode.GetHashCode();
            }
        }
    }
}
