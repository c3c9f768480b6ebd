/*
 * Extension methods that turn IDAC proto replies into contract models. The status reply's
 * Unix-seconds NextRotation becomes a DateTime through Time, and both proto enums are mapped value
 * by value. An enum value with no case falls back to Unknown and logs a warning instead of
 * throwing.
 */
using NLog;
using Calvelix.Infrastructure.SoftwareDefinedNetwork.Contract.Models;
using Calvelix.Utilities;

namespace Calvelix.Infrastructure.SoftwareDefinedNetwork.InternalDistributionAccessCenter
{
    public static class Mapper
    {
        private static readonly Logger _logger = LogManager.GetCurrentClassLogger();
        
        public static SdnStatus ToSdnStatus(this IdacProto.SDNStatusReply status) =>
            new SdnStatus(status.CurrentSdnStatus.ToStatusReplyStatus(),
                          Time.ConvertUnixTimestampInSecondsToDateTime(status.NextRotation),
                          status.CurrentEnabledUnit,
                          status.CurrentIp);
        
        /// <summary>
        /// Calls the ToStatusReplyStatus overload for IdacProto.ServerReplyStatus, chosen by
        /// argument type, so the result is a ServerReplyStatus despite the shared name.
        /// </summary>
        public static ServerReply ToServerReply(this IdacProto.ServerReply reply) =>
            new(reply.Status.ToStatusReplyStatus());
        
        private static StatusReplyStatus ToStatusReplyStatus(this IdacProto.StatusReplyStatus status) =>
            status switch
            {
                IdacProto.StatusReplyStatus.StatusEnabled => StatusReplyStatus.Enabled,
                IdacProto.StatusReplyStatus.StatusNotEnabled => StatusReplyStatus.Disabled,
                IdacProto.StatusReplyStatus.StatusUnknown => StatusReplyStatus.Unknown,
                _ => UnmappedStatus(status, StatusReplyStatus.Unknown),
            };
        
        private static ServerReplyStatus ToStatusReplyStatus(this IdacProto.ServerReplyStatus status) =>
            status switch
            {
                IdacProto.ServerReplyStatus.ServerReplyFailure => ServerReplyStatus.Failure,
                IdacProto.ServerReplyStatus.ServerReplySuccess => ServerReplyStatus.Success,
                IdacProto.ServerReplyStatus.ServerReplyNotModified => ServerReplyStatus.NotModified,
                IdacProto.ServerReplyStatus.ServerReplyUnknown => ServerReplyStatus.Unknown,
                _ => UnmappedStatus(status, ServerReplyStatus.Unknown),
            };

        /// <summary>
        /// Takes object so that one helper serves both enums. An undefined value prints as its
        /// number, for example a proto value 7 logs "7 is not mapped".
        /// </summary>
        private static T UnmappedStatus<T>(object status, T fallback)
        {
            _logger.Warn($"{status} is not mapped");
            return fallback;
        }
    }
}
