/*
 * Picks the API endpoint the client should use when the default domain may be blocked. It probes
 * candidates in a fixed order: the default domain, then addresses from PTR entries checked in
 * parallel, then a time-based alternative domain, then a time-based alternative IP, and finally it
 * falls back to the default domain without probing it. Each probe goes through the restriction
 * mode controller, and each fallback stage raises OnRestrictedDomainMethodChanged with the mode it
 * is trying. The chosen domain is kept both in a field and in the restricted-mode settings store,
 * and ClearCache empties both. HostName records the host name the latest successful stage set, and
 * HostNameCache collects every host name set so far.
 */
using System.Net;
using Newtonsoft.Json;
using NLog;
using Calvelix.Domain.Deciphering;
using Calvelix.Domain.Resiliency.Events;
using Calvelix.Domain.Settings.Interfaces;
using Calvelix.Utilities;
using Calvelix.Utilities.Timing;

namespace Calvelix.Domain.Resiliency
{
    public class AvailableDomainProvider : IAvailableDomainProvider
    {
        private const string DefaultDomain = "vpnservice.example";
        private const string CalvelixBaseDomain = "edge.vpnservice.example";
        private static readonly Logger _logger = LogManager.GetCurrentClassLogger();
        private readonly IRestrictionModeController _restrictionModeController;
        private readonly ITimeBasedDomainProvider _timeBasedDomainProvider;
        private readonly IPtrDomainProvider _ptrManager;
        private readonly ITimeProvider _timeProvider;
        private readonly IRestrictedModeSettings _settingsStorage;
        /// <summary>
        /// In-memory copy of the last loaded or retrieved domain. It stays null until
        /// GetCachedAvailableDomain or RetrieveAvailableDomain sets it, and ClearCache resets it,
        /// which makes the next retrieval probe instead of reusing it.
        /// </summary>
        private AvailableDomain _cachedAvailableDomain;

        public AvailableDomainProvider(IRestrictionModeController restrictionModeController,
            ITimeBasedDomainProvider timeBasedDomainProvider, ITimeProvider timeProvider,
            IPtrDomainProvider ptrManager, IRestrictedModeSettings settingsStorage)
        {
            _restrictionModeController = restrictionModeController;
            _timeBasedDomainProvider = timeBasedDomainProvider;
            _timeProvider = timeProvider;
            _ptrManager = ptrManager;
            _settingsStorage = settingsStorage;
            HostName = CalvelixBaseDomain;
            // The set is seeded with the base host name and is only ever added to here, so it is
            // never empty; as a HashSet it ignores repeated names.
            HostNameCache = new HashSet<string> { CalvelixBaseDomain };
        }

        public event EventHandler<bool> OnDefaultDomainAvailabilityChanged;
        public event EventHandler<RestrictedDomainMode> OnRestrictedDomainMethodChanged;

        public string HostName { get; private set; }

        public HashSet<string> HostNameCache { get; }

        public async Task<bool> IsDefaultDomainAvailable()
        {
            // Passing false probes without announcing a mode change. A probe that throws counts as
            // unavailable, so the event and the result are both false in that case.
            var availableDomain = await GetValidatedDefaultDomain(false);
            OnDefaultDomainAvailabilityChanged?.Invoke(this, availableDomain != null);
            return availableDomain != null;
        }

        public async Task ClearCache()
        {
            // The persisted copy is cleared too; otherwise GetCachedAvailableDomain would reload
            // the stale domain from settings.
            _cachedAvailableDomain = null;
            await _settingsStorage.SetAvailableDomain(null);
        }

        public async Task<AvailableDomain> GetCachedAvailableDomain()
        {
            // The field is checked first, then the settings store, then the built-in default, so
            // the method never returns null.
            var availableDomain = _cachedAvailableDomain ?? await _settingsStorage.GetAvailableDomain();

            if (availableDomain == null)
            {
                availableDomain = GetDefaultDomain();
            }

            HostName = availableDomain?.HostName;
            HostNameCache.Add(HostName);
            _cachedAvailableDomain = availableDomain;
            return availableDomain;
        }

        public async Task<AvailableDomain> RetrieveAvailableDomain(string unavailableDomain = null)
        {
            var availableDomain = await RetrieveDomain();
            _logger.Info($"Retrieved domain: {availableDomain?.Url?.GetFirstTwoSymbols()}");
            // The result is persisted even when it is only the unprobed final fallback.
            await _settingsStorage.SetAvailableDomain(availableDomain);
            // The flag reports whether the chosen Url equals DefaultDomain, not whether a probe
            // succeeded.
            OnDefaultDomainAvailabilityChanged?.Invoke(this, IsDefaultDomain(availableDomain?.Url));
            _cachedAvailableDomain = availableDomain;
            return availableDomain;

            async Task<AvailableDomain> RetrieveDomain()
            {
                // The caller reported some other domain as failing, so the cached domain is kept.
                // For example, a report of "api.x.example" with a cached "y.example" reuses
                // "y.example"; a report that matches the cached Url falls through and probes
                // again.
                if (IsCachedDomainStillAvailable(unavailableDomain, _cachedAvailableDomain?.Url))
                {
                    _logger.Info($"Domian is unavailable. Using the cached domain: {_cachedAvailableDomain?.Url?.GetFirstTwoSymbols()}");
                    return _cachedAvailableDomain;
                }

                // Any remaining cached value is reused without probing unless the caller reported
                // it as unavailable.
                if (_cachedAvailableDomain != null && string.IsNullOrWhiteSpace(unavailableDomain))
                {
                    _logger.Info($"Using the cached domain: {_cachedAvailableDomain?.Url?.GetFirstTwoSymbols()}");
                    return _cachedAvailableDomain;
                }

                _logger.Info($"Trying to get the available domain");
                // Unlike IsDefaultDomainAvailable, this call announces the Standard mode before
                // probing.
                var validatedDefaultDomain = await GetValidatedDefaultDomain();
                if (validatedDefaultDomain != null)
                {
                    HostName = validatedDefaultDomain.HostName;
                    HostNameCache.Add(HostName);
                    return validatedDefaultDomain;
                }

                var ptrDomain = await GetValidatedPtrDomain();
                if (ptrDomain != null)
                {
                    return ptrDomain;
                }

                var timeBasedDomain = await GetValidatedTimeBasedDomain();
                if (timeBasedDomain != null)
                {
                    return timeBasedDomain;
                }

                var timeBasedIp = await GetValidatedTimeBasedIp();
                // When every probe fails, the default domain is returned unprobed, so the method
                // does not return null.
                return timeBasedIp ?? GetDefaultDomain();
            }
        }

        public AvailableDomain GetDefaultDomain()
        {
            return new AvailableDomain { Url = DefaultDomain, IsProxy = false, HostName = CalvelixBaseDomain };
        }

        /// <summary>
        /// Any exception from the probe becomes null, so a failing check simply moves
        /// RetrieveDomain on to the next stage instead of aborting it.
        /// </summary>
        private async Task<AvailableDomain> GetValidatedDefaultDomain(bool shouldUpdateDomainMethodState = true)
        {
            try
            {
                if (shouldUpdateDomainMethodState)
                {
                    _logger.Info("Using mode: 1");
                    OnRestrictedDomainMethodChanged?.Invoke(this, new RestrictedDomainMode(RestrictedApiMode.Standard));
                }

                var isAvailable = await _restrictionModeController.IsDomainAvailable(AddApiPrefix(DefaultDomain), 1);

                return isAvailable
                    ? GetDefaultDomain()
                    : null;
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// This is the only stage whose result is marked as a proxy. The IP is probed as given,
        /// without the api. prefix.
        /// </summary>
        private async Task<AvailableDomain> GetValidatedTimeBasedIp()
        {
            _logger.Info("Using mode: 4");
            OnRestrictedDomainMethodChanged?.Invoke(this, new RestrictedDomainMode(RestrictedApiMode.TimeProxy));
            try
            {
                var alternativeIp = await _timeBasedDomainProvider.GetTimeBasedAlternativeIp(_timeProvider.NowUtc());
                var isAvailable = await _restrictionModeController.IsDomainAvailable(alternativeIp, 1);

                if (isAvailable)
                {
                    // A time-based result keeps the base host name, while its Url holds the
                    // alternative address.
                    HostName = CalvelixBaseDomain;
                    HostNameCache.Add(HostName);
                    return new AvailableDomain { Url = alternativeIp, IsProxy = true, HostName = HostName };
                }

                return null;
            }
            catch (Exception)
            {
                return null;
            }
        }

        private async Task<AvailableDomain> GetValidatedTimeBasedDomain()
        {
            _logger.Info("Using mode: 3");
            OnRestrictedDomainMethodChanged?.Invoke(this, new RestrictedDomainMode(RestrictedApiMode.TimeDomain));
            try
            {
                var alternativeDomain =
                    await _timeBasedDomainProvider.GetTimeBasedAlternativeDomain(_timeProvider.NowUtc());

                // The time-based domain gets the api. prefix before probing, but the returned Url
                // keeps the unprefixed name.
                var isAvailable = await _restrictionModeController.IsDomainAvailable(AddApiPrefix(alternativeDomain), 1);

                if (isAvailable)
                {
                    HostName = CalvelixBaseDomain;
                    HostNameCache.Add(HostName);
                    return new AvailableDomain { Url = alternativeDomain, IsProxy = false, HostName = HostName };
                }

                return null;
            }
            catch (Exception)
            {
                return null;
            }
        }

        private async Task<AvailableDomain> GetValidatedPtrDomain()
        {
            _logger.Info("Using mode: 2");
            OnRestrictedDomainMethodChanged?.Invoke(this, new RestrictedDomainMode(RestrictedApiMode.Ptr));

            try
            {
                var availablePtrEntry = await CheckPtrDomainInParallel();
                if (availablePtrEntry != null)
                {
                    // Unlike the time-based stages, the host name comes from the PTR entry itself,
                    // while the Url is the resolved address.
                    HostName = availablePtrEntry.PtrHostName;
                    HostNameCache.Add(HostName);
                    return new AvailableDomain { Url = availablePtrEntry.ResolvedAddress, IsProxy = false, HostName = HostName };
                }

                return null;
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Starts one probe per PTR entry at once and waits for all of them. It then returns the
        /// first available entry in the provider's order, not the first probe to finish. An empty
        /// list, or no available entry, yields the default tuple, whose entry is null. If any probe
        /// throws, Task.WhenAll rethrows, and GetValidatedPtrDomain turns that into null.
        /// </summary>
        private async Task<PtrEntry> CheckPtrDomainInParallel()
        {
            var entries = await _ptrManager.GetAllPtrDomains();
            var tasks = entries.Select(x => (entry: x, isAvailable: _restrictionModeController.IsDomainAvailable(AddApiPrefix(x.ResolvedAddress), 2))).ToList();
            await Task.WhenAll(tasks.Select(x => x.isAvailable));

            return tasks.FirstOrDefault(x => x.isAvailable.Result).entry;
        }

        private static string AddApiPrefix(string domainName)
        {
            return IPAddress.TryParse(domainName, out _) || domainName.StartsWith("api.", true, System.Globalization.CultureInfo.CurrentCulture)
                ? domainName
                : $"api.{domainName}";
        }

        private static bool IsDefaultDomain(string domain)
        {
            return !string.IsNullOrWhiteSpace(domain) && domain.Equals(DefaultDomain, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Returns true only when both values are present and the reported domain, after
        /// TrimStart("api."), differs case-insensitively from the cached Url.
        /// </summary>
        private static bool IsCachedDomainStillAvailable(string unavailableDomain, string cachedDomain)
        {
            if (string.IsNullOrWhiteSpace(unavailableDomain) || string.IsNullOrWhiteSpace(cachedDomain))
            {
                return false;
            }

            return !unavailableDomain.TrimStart("api.").Equals(cachedDomain, StringComparison.OrdinalIgnoreCase);
        }
    }
}
