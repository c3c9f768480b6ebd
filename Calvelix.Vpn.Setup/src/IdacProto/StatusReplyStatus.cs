/*
 * Protobuf-mapped enum with schema names kept by attribute; StatusUnknown is zero and the default.
 */
using pbr = global::Google.Protobuf.Reflection;

namespace Calvelix.IdacProto
{
    public enum StatusReplyStatus 
    {
        [pbr::OriginalName("STATUS_UNKNOWN")] StatusUnknown = 0,
        [pbr::OriginalName("STATUS_ENABLED")] StatusEnabled = 1,
        [pbr::OriginalName("STATUS_NOT_ENABLED")] StatusNotEnabled = 2,
    }
}
