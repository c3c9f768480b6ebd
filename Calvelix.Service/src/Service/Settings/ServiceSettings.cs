/*
 * The full settings object that LiteDbServiceSettingsStorage saves and loads as one document.
 * Collections start empty and LastLocation and AutoConnectLocation start as OptimalLocation
 * instances, so a fresh object, such as the fallback Get returns when nothing is stored, has no
 * null lists or locations. AnalyticSettings and KillSwitchSettings carry same-named properties
 * matching subsets of this class. Location-typed properties are stored through the custom Location
 * serializer, so on reload their concrete type follows the stored IsOptimal and TransitLocation
 * values.
 */
using Calvelix.Domain.Features.SplitTunneling;
using Calvelix.Domain.Locations;
using Calvelix.Domain.VPN;
using Calvelix.Domain.Wireguard;
using Calvelix.Service.SplitTunneling;
using System;
using System.Collections.Generic;

namespace Calvelix.Service.Settings
{
    public class ServiceSettings
    {
        public List<string> TrustedNetworks { get; set; } = new List<string>();
        public int LastUsedVpnProtocol { get; set; }
        /// <summary>
        /// Defaults to true, as do both notification flags below; the other flags default to false.
        /// </summary>
        public bool IsTransferredDataEnabled { get; set; } = true;
        public bool IsAutoConnectEnabled { get; set; }
        public VpnProtocol VpnProtocolType { get; set; }
        public bool IsCleanWebEnabled { get; set; }
        public OptimalLocationType OptimalLocationType { get; set; }
        public DateTime? PauseVpnEnd { get; set; }
        public List<ManualLocation> RecentManualLocations { get; set; } = new List<ManualLocation>();
        /// <summary>
        /// Starts as a pair of empty strings rather than null.
        /// </summary>
        public KeyPair WireguardKeyPair { get; set; } = new KeyPair(string.Empty, string.Empty);
        public bool IsfVpnStatusNotificationsEnabled { get; set; } = true;
        public bool IsKillSwitchNotificationsEnabled { get; set; } = true;
        public Location LastOptimalLocation { get; set; }
        public List<Location> RecentLocations { get; set; } = new List<Location>();
        public List<Guid> FavoriteLocations { get; set; } = new List<Guid>();

        public bool IsSplitTunnelingEnabled { get; set; }
        public bool IsReverseAppSplitTunnelingEnabled { get; set; }
        public bool IsIpSplitTunnelingEnabled { get; set; }
        /// <summary>
        /// Defaults to DateTime.MinValue until set.
        /// </summary>
        public DateTime TimeOfFirstConnection { get; set; }
        public int TotalConnectionsCount { get; set; }
        /// <summary>
        /// OptimalLocation by default; the serializer rebuilds it as an OptimalLocation when the
        /// stored IsOptimal flag is true.
        /// </summary>
        public Location LastLocation { get; set; } = new OptimalLocation();
        public bool WasKillSwitchExplained { get; set; }
        public bool WasIpRotatorInfoShown { get; set; }
        public bool WasBackgroundServiceWarningShown { get; set; }
        public bool IsKillSwitchEnabled { get; set; }
        public bool IsStrictKillSwitchEnabled { get; set; }
        public bool IsIpRotatorEnabled { get; set; }
        public Location AutoConnectLocation { get; set; } = new OptimalLocation();
        public KillSwitchOptions KillSwitchOption { get; set; }

        public List<UserApplication> SplitTunnelingApplications { get; set; } = new List<UserApplication>();
        public List<UserApplication> ReverseSplitTunnelingApplications { get; set; } = new List<UserApplication>();
        public List<string> SplitTunnelingWebsites { get; set; } = new List<string>();
        /// <summary>
        /// Read by KillSwitch when it blocks internet access, and applied there only while
        /// IsIpSplitTunnelingEnabled is true.
        /// </summary>
        public List<BypassedIp> BypassedIps { get; set; } = new List<BypassedIp>();
    }
}
