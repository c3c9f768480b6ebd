/*
 * Plain data carriers for VPN session analytics, with public settable properties and no methods,
 * so any validation or conversion happens wherever these objects are filled or read.
 */
using System.Collections.Generic;

namespace Calvelix.Persistence.Contracts.VpnSessionAnalytics
{
    public class AnalyticsDataDto
    {
        public int Id { get; set; }
        /// <summary>
        /// The null-forgiving initializer only silences nullable warnings: Data, like the other
        /// string properties initialised this way, stays null until a caller assigns it.
        /// </summary>
        public Dictionary<string, string> Data { get; set; } = null!;
    }

    public class ConnectionAttempt
    {
        public long AttemptUnix { get; set; }
        public string VpnServerIp { get; set; } = null!;
        public string Protocol { get; set; } = null!;
        public string VpnErrorCode { get; set; } = null!;
    }

    public class OsEvent
    {
        public long EventUnix { get; set; }
        public string EventName { get; set; } = null!;
    }

    public class RestrictedStateAnalytics
    {
        public bool IsDefaultDomainBlocked { get; set; }
        public bool IsWireGuardPortBlocked { get; set; }
        public bool IsOpenVpnTcpPortBlocked { get; set; }
        public bool IsOpenVpnUdpPortBlocked { get; set; }
        public bool Is443PortBlocked { get; set; }
        public bool Is80PortBlocked { get; set; }
    }

    public class UserRatingStatistics
    {
        public string SessionId { get; set; } = null!;
        /// <summary>
        /// Every member except SessionId is nullable, so an unset count or timestamp reads as null
        /// rather than zero.
        /// </summary>
        public int? EventCount { get; set; }
        public int? NegativeCount { get; set; }
        public string? NegativeReason { get; set; }
        public string? NegativeComment { get; set; }
        public long? LastUnix { get; set; }
    }
}
