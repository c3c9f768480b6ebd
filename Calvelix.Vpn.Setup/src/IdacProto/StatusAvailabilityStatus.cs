/*
 * Protobuf-mapped enum with OriginalName attributes for schema names; zero, AvailabilityUnknown,
 * is the C# default.
 */
using pbr = global::Google.Protobuf.Reflection;

namespace Calvelix.IdacProto
{
    public enum StatusAvailabilityStatus 
    {
        [pbr::OriginalName("AVAILABILITY_UNKNOWN")] AvailabilityUnknown = 0,
        [pbr::OriginalName("AVAILABILITY_AVAILABLE")] AvailabilityAvailable = 1,
        [pbr::OriginalName("AVAILABILITY_UNAVAILABLE")] AvailabilityUnavailable = 2,
    }
}
