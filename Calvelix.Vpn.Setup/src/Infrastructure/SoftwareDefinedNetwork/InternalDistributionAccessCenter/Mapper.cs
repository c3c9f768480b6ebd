/*
 * Converts wire reply messages into contract models through extension methods that the service
 * client calls on each reply. A status reply maps its enum and turns NextRotation from Unix
 * seconds into a DateTime through a utility. The enabled unit and IP pass through unchanged. A
 * server reply carries only its mapped status. Both enum mappers send any value outside their
 * switch to Unknown and log a warning, so an unexpected wire value never throws.
 */
using NLog;
using Calvelix.Infrastructure.SoftwareDefinedNetwork.Contract.Models;
using Calvelix.Utilities;
using Calvelix.IdacProto;

namespace Calvelix.Infrastructure.SoftwareDefinedNetwork.InternalDistributionAccessCenter
{
    public static class Mapper
    {
        /// <summary>
        /// The argument order must match the SdnStatus constructor: status, next rotation time,
        /// enabled unit, then IP.
        /// </summary>
        public static SdnStatus ToSdnStatus(this SDNStatusReply status) => new SdnStatus
        (
            status.CurrentSdnStatus.ToDomain(),
            status.NextRotation.ConvertUnixTimestampInSecondsToDateTime(),
            status.CurrentEnabledUnit,
            status.CurrentIp
        );

        public static Contract.Models.ServerReply ToServerReply(this global::Calvelix.IdacProto.ServerReply reply) =>
            new Contract.Models.ServerReply(reply.Status.ToDomain());


        /// <summary>
        /// For example, StatusNotEnabled maps to Disabled, while StatusUnknown and any unlisted
        /// value map to Unknown.
        /// </summary>
        private static Contract.Models.StatusReplyStatus ToDomain(this global::Calvelix.IdacProto.StatusReplyStatus uc)
        {
            switch (uc)
            {
                case global::Calvelix.IdacProto.StatusReplyStatus.StatusEnabled:
                    return Contract.Models.StatusReplyStatus.Enabled;
                case global::Calvelix.IdacProto.StatusReplyStatus.StatusNotEnabled:
                    return Contract.Models.StatusReplyStatus.Disabled;
                case global::Calvelix.IdacProto.StatusReplyStatus.StatusUnknown:
                    return Contract.Models.StatusReplyStatus.Unknown;
                default:
                    // This catches enum values with no named member here, such as a number that
                    // arrived from a newer wire definition.
                    Logger.Warn($"Not mapped Use Case {uc}");
                    return Contract.Models.StatusReplyStatus.Unknown;
            }
        }

        /// <summary>
        /// NotModified stays separate from Success, so callers can tell a reroute that changed
        /// nothing from one that applied.
        /// </summary>
        private static Contract.Models.ServerReplyStatus ToDomain(this global::Calvelix.IdacProto.ServerReplyStatus uc)
        {
            switch (uc)
            {
                case global::Calvelix.IdacProto.ServerReplyStatus.ServerReplyFailure:
                    return Contract.Models.ServerReplyStatus.Failure;
                case global::Calvelix.IdacProto.ServerReplyStatus.ServerReplySuccess:
                    return Contract.Models.ServerReplyStatus.Success;
                case global::Calvelix.IdacProto.ServerReplyStatus.ServerReplyNotModified:
                    return Contract.Models.ServerReplyStatus.NotModified;
                case global::Calvelix.IdacProto.ServerReplyStatus.ServerReplyUnknown:
                    return Contract.Models.ServerReplyStatus.Unknown;
                default:
                    Logger.Warn($"Not mapped Use Case {uc}");
                    return Contract.Models.ServerReplyStatus.Unknown;
            }
        }

        /// <summary>
        /// Static field initializers run before the mappers first use this field, so declaring it
        /// after the methods is harmless.
        /// </summary>
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();
    }
}
