/*
 * Categories of location precision; each EnumMember value gives the uppercase string used by
 * serializers that honor EnumMemberAttribute.
 */
using System.Runtime.Serialization;

namespace myDepartures.Model_GoogleAPI
{
    public enum GeometryLocationType
    {
        [EnumMember(Value = "ROOFTOP")]
        Rooftop,
        [EnumMember(Value = "RANGE_INTERPOLATED")]
        Range_Interpolated,
        [EnumMember(Value = "GEOMETRIC_CENTER")]
        Geometric_Center,
        [EnumMember(Value = "APPROXIMATE")]
        Approximate

    }

   
}
