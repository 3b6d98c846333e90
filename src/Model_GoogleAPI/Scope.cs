/*
 * Scope values, which serialize to the uppercase strings given by EnumMember.
 */
using System.Runtime.Serialization;

namespace myDepartures.Model_GoogleAPI
{
    public enum Scope
    {
        [EnumMember(Value = "APP")]
        App,
        [EnumMember(Value = "GOOGLE")]
        Google
    }
}
