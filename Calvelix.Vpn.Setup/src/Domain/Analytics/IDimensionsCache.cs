/*
 * Contract for a cache of custom analytics dimensions that stays current by listening to many app
 * events. These include VPN state, external user data, setting changes, login and logout,
 * split-tunneling lists, experiments, the IP rotator, exit location and dedicated IP status.
 * Consumers read the collected values as a string dictionary.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Calvelix.Domain.Authentication;
using Calvelix.Domain.ExternalUserData;
using Calvelix.Domain.Featuring;
using Calvelix.Domain.Network;
using Calvelix.Domain.Settings.Events;
using Calvelix.Domain.Settings.Events.DedicatedIp;
using Calvelix.Domain.Settings.InternetKill;
using Calvelix.Domain.VPN;

namespace Calvelix.Domain.Analytics
{
    public interface IDimensionsCache :
        IListenVpnStateChange,
        IListenExternalUserDataChange,
        IListenRestrictionModeStatus,
        IListenCleanWebChanged,
        IListenOptimalLocationTypeChanged,
        IListenAutoConnectStatus,
        IListenVpnProtocolChanged,
        IListenTransferredDataChanged,
        IListenLocalNetworkVisibilityChanged,
        IListenCrashReportingChanged,
        IListenStatusNotificationsChanged,
        IListenDarkModeChanged,
        IListenStartWithOsChanged,
        IListenReferralLinkCopyNumberChanged,
        IListenTrustedNetworksChanged,
        IListenTicketsSentNumberChanged,
        IListenUserLogin,
        IListenUserLogout,
        IListenKillSwitchToggled,
        IListenAutoconnectLocationChanged,
        IListenWhitelisterStatusChanged,
        IListenReverseWhitelisterStatusChanged,
        IListenWebsitesWhitelisterStatusChanged,
        IListenWhitelistedAppsChanged,
        IListenReverseWhitelistedAppsChanged,
        IListenWhitelistedWebsitesChanged,
        IListenExperimentsChanged,
        IListenIpRotator,
        IListenExitLocationStateChanged,
        IListenDedicatedIpStatusChanged
    {
        /// <summary>
        /// Returns dimension names mapped to their values. By default address details are left out
        /// and user info is included, the same defaults the analytics trigger methods use, so
        /// callers can pass their flags straight through.
        /// </summary>
        Task<Dictionary<string, string>> GetCustomDimensions(bool isWithAddressInformation = false, bool isWithUserInfo = true);
    }
}
