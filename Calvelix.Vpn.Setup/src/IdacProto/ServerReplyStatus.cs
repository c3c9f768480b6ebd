/*
 * Protobuf-mapped enum whose OriginalName attributes record the schema names. Zero,
 * ServerReplyUnknown, is the C# default value.
 */
using pbr = global::Google.Protobuf.Reflection;

namespace Calvelix.IdacProto
{
    public enum ServerReplyStatus 
    {
        [pbr::OriginalName("SERVER_REPLY_UNKNOWN")] ServerReplyUnknown = 0,
        [pbr::OriginalName("SERVER_REPLY_SUCCESS")] ServerReplySuccess = 1,
        [pbr::OriginalName("SERVER_REPLY_FAILURE")] ServerReplyFailure = 2,
        [pbr::OriginalName("SERVER_REPLY_NOT_MODIFIED")] ServerReplyNotModified = 3,
    }
}
