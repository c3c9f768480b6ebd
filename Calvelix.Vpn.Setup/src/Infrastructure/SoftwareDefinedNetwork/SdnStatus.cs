/*
 * Holds two immutable types for SDN state. SdnStatusChanged pairs an enabled flag with the
 * location it applies to, where None means no location; SdnStatus carries a status reply's code,
 * the next rotation time, the enabled unit and the current IP.
 */
using System;
using Calvelix.Domain.Functional;
using Calvelix.Domain.Locations;

namespace Calvelix.Infrastructure.SoftwareDefinedNetwork
{
    public class SdnStatusChanged
    {
        private readonly bool isEnabled;
        private readonly Option<Location> location;


        public SdnStatusChanged(bool isEnabled, Option<Location> location)
        {
            this.location = location;
            this.isEnabled = isEnabled;
        }

        public bool IsEnabled => isEnabled;
        public Option<Location> Location => location;
    }
}

namespace Calvelix.Infrastructure.SoftwareDefinedNetwork.Contract.Models
{
    public sealed class SdnStatus
    {
        /// <summary>
        /// All four fields are set only in the constructor and exposed without setters, so a new
        /// instance is needed for each reply.
        /// </summary>
        private readonly DateTime nextRotation;
        private readonly StatusReplyStatus statusReplyStatus;
        private readonly string currentEnabledUnit;
        private readonly string currentIp;

        public SdnStatus(StatusReplyStatus status, DateTime nextRotation, string currentEnabledUnit, string currentIp)
        {
            statusReplyStatus = status;
            this.nextRotation = nextRotation;
            this.currentEnabledUnit = currentEnabledUnit;
            this.currentIp = currentIp;
        }

        public DateTime NextRotation => nextRotation;
        public StatusReplyStatus StatusReplyStatus => statusReplyStatus;
        public string CurrentEnabledUnit => currentEnabledUnit;
        public string CurrentIp => currentIp;
    }
}
