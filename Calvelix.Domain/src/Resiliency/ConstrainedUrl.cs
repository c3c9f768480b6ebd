/*
 * Decides whether alternative API domains may be used at all, and returns the default domain when
 * they may not. It asks IAvailableDomainProvider for a domain only after checking the
 * restricted-mode settings, the VPN connection status, the VPN state tracked from VpnStateChanged
 * messages and, for a fresh retrieval, network availability. Fresh retrievals run one at a time
 * under an async lock. UnconstrainUrl then swaps the default domain in a URL for the chosen one.
 */
using Caliburn.Micro;
using Calvelix.Domain.VPN;
using Calvelix.Domain.VPN.Events;
using IComputerVpnStatusProvider = Calvelix.Infrastructure.Networking.VPN.IComputerVpnStatusProvider;
using Calvelix.Utilities;
using NLog;

namespace Calvelix.Domain.Resiliency
{
    public class ConstrainedUrl : IConstrainedUrl, IHandle<VpnStateChanged>
    {
        private const string OriginalDomain = "vpnservice.example";
        private readonly ILogger _logger = LogManager.GetCurrentClassLogger();
        private readonly IRestrictedModeState _restrictedModeState;
        private readonly IComputerVpnStatusProvider _computerVpnStatusProvider;
        private readonly AsyncLock _asyncLock;
        private readonly IAvailableDomainProvider _availableDomainProvider;
        private readonly INetworkAvailabilityChecker _networkAvailabilityChecker;
        /// <summary>
        /// Holds the last state that was not a disconnecting one, starting as Disconnected; both
        /// gates compare it against Connected.
        /// </summary>
        private VpnState _currentVpnState = VpnState.Disconnected;


        public ConstrainedUrl(
            IRestrictedModeState restrictedModeState,
            IComputerVpnStatusProvider computerVpnStatusProvider,
            IAvailableDomainProvider availableDomainProvider,
            INetworkAvailabilityChecker networkAvailabilityChecker)
        {
            _restrictedModeState = restrictedModeState;
            _computerVpnStatusProvider = computerVpnStatusProvider;
            _availableDomainProvider = availableDomainProvider;
            _asyncLock = new AsyncLock();
            _networkAvailabilityChecker = networkAvailabilityChecker;
        }

        public async Task<AvailableDomain> GetAvailableDomain(string unavailableDomain = null)
        {
            // The provider cache is cleared before the lock is taken. A retrieval that finishes in
            // between can therefore refill the cache, and this call may then reuse that domain
            // instead of probing.
            await _availableDomainProvider.ClearCache();
            using (await _asyncLock.LockAsync())
            {
                if (await CanUseAlternativeDomain())
                {
                    return await _availableDomainProvider.RetrieveAvailableDomain(unavailableDomain);
                }

                return _availableDomainProvider.GetDefaultDomain();
            }
        }

        /// <summary>
        /// Unlike GetAvailableDomain, this path takes no lock and does not check the network, since
        /// it only reads stored state.
        /// </summary>
        public async Task<AvailableDomain> GetCachedAvailableDomain()
        {
            if (await CanUseCachedAvailableDomain())
            {
                return await _availableDomainProvider.GetCachedAvailableDomain();
            }

            return _availableDomainProvider.GetDefaultDomain();
        }

        public AvailableDomain GetDefaultDomain()
        {
            return _availableDomainProvider.GetDefaultDomain();
        }

        public string UnconstrainUrl(string url, string availableDomain)
        {
            var indexOf = url.IndexOf('?');
            if (indexOf >= 0)
            {
                return url.Substring(0, indexOf).Replace(OriginalDomain, availableDomain) + url[indexOf..];
            }

            // Replace changes every occurrence of the default domain, including any inside the
            // path.
            return url.Replace(OriginalDomain, availableDomain);
        }

        public string UnconstrainProxyUrl(string availableUrl)
        {
            return availableUrl;
        }

        public Task HandleAsync(VpnStateChanged message, CancellationToken cancellationToken)
        {
            // Disconnecting states are skipped, so the state seen just before disconnecting is
            // kept until the next state arrives.
            if (!message.State.IsDisconnecting())
            {
                _currentVpnState = message.State;
            }

            return Task.CompletedTask;
        }

        private async Task<bool> CanUseAlternativeDomain()
        {
            // Alternative domains apply only with the no-borders option on, not already connected
            // through this VPN, a state other than Connected, and the network reachable.
            if (_restrictedModeState.IsNoBordersEnabled && !await _computerVpnStatusProvider.IsConnectedWithCalvelix() &&
                _currentVpnState != VpnState.Connected && await _networkAvailabilityChecker.IsAvailableAsync())
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// The cached domain requires the default domain to be marked blocked, which fresh
        /// retrieval does not require; fresh retrieval instead needs the network to be reachable.
        /// </summary>
        private async Task<bool> CanUseCachedAvailableDomain()
        {
            if ((_restrictedModeState.IsDefaultDomainBlocked && _restrictedModeState.IsNoBordersEnabled &&
                !await _computerVpnStatusProvider.IsConnectedWithCalvelix()) && _currentVpnState != VpnState.Connected)
            {
                return true;
            }

            return false;
        }
    }
}
