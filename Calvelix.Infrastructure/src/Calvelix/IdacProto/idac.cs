/*
 * Declares protobuf enum types for availability, enabled status and server reply outcomes; each
 * member's OriginalName attribute keeps the schema name that Google.Protobuf uses for JSON and
 * reflection.
 */
#pragma warning disable 1591, 0612, 3021, 8981
#region Designer generated code

using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;
namespace Calvelix.IdacProto {

#region Enums
/// <summary>
/// Each of these enums starts with an Unknown member at zero, which is the value proto3 reports
/// when the field was never set.
/// </summary>
public enum StatusAvailabilityStatus {
  [pbr::OriginalName("AVAILABILITY_UNKNOWN")] AvailabilityUnknown = 0,
  [pbr::OriginalName("AVAILABILITY_AVAILABLE")] AvailabilityAvailable = 1,
  [pbr::OriginalName("AVAILABILITY_UNAVAILABLE")] AvailabilityUnavailable = 2,
}
public enum StatusReplyStatus {
  [pbr::OriginalName("STATUS_UNKNOWN")] StatusUnknown = 0,
  [pbr::OriginalName("STATUS_ENABLED")] StatusEnabled = 1,
  [pbr::OriginalName("STATUS_NOT_ENABLED")] StatusNotEnabled = 2,
}
public enum ServerReplyStatus {
  [pbr::OriginalName("SERVER_REPLY_UNKNOWN")] ServerReplyUnknown = 0,
  [pbr::OriginalName("SERVER_REPLY_SUCCESS")] ServerReplySuccess = 1,
  [pbr::OriginalName("SERVER_REPLY_FAILURE")] ServerReplyFailure = 2,
  [pbr::OriginalName("SERVER_REPLY_NOT_MODIFIED")] ServerReplyNotModified = 3,
}
#endregion

}

#endregion Designer generated code
