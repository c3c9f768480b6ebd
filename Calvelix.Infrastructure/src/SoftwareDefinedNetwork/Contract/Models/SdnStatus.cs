/*
 * Immutable snapshot of the SDN server's status. Mapper builds it from the gRPC status reply, and
 * the logging decorator and IpRotatorStatus read it to judge availability and rotation timing.
 */
using System;

namespace Calvelix.Infrastructure.SoftwareDefinedNetwork.Contract.Models
{
    public sealed class SdnStatus
    {
        public SdnStatus(StatusReplyStatus status, DateTime nextRotation, string currentEnabledUnit, string currentIp)
        {
            StatusReplyStatus = status;
            NextRotation = nextRotation;
            CurrentEnabledUnit = currentEnabledUnit;
            CurrentIp = currentIp;
        }

        public DateTime NextRotation { get; }
        public StatusReplyStatus StatusReplyStatus { get; }
        public string CurrentEnabledUnit { get; }
        public string CurrentIp { get; }
    }
}
