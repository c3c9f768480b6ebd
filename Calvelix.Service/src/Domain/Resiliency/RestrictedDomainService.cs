/*
 * Picks the API endpoint the client should use by stepping down from the default domain, then a
 * saved domain, then three fallback lookups, until one passes an availability check.
 * GetAvailableDomain sets the order. Each fallback helper raises the mode-changed event before it
 * tries, builds an AvailableDomain on success and records the host name that GetHostName later
 * returns. The fallback result is written to settings, so the next call tries it right after the
 * default domain.
 */
using System;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using Calvelix.Domain.Deciphering;
using Calvelix.Domain.Resiliency.Events;
using Calvelix.Domain.Settings.Interfaces;
using Calvelix.Utilities.Timing;

namespace Calvelix.Domain.Resiliency
{
    public class RestrictedDomainService : IRestrictedDomainService
    {
        private readonly IRestrictionModeController _restrictionModeController;
        private readonly IAlternativeDomainService _alternativeDomainService;
        private readonly IPtrDomainService _ptrManager;
        private readonly ITimeProvider _timeProvider;
        private readonly IRestrictedDomainSettings _settingsStorage;
        /// <summary>
        /// Host name of the most recent domain handed out; it stays null until a resolution path
        /// sets it.
        /// </summary>
        private string _hostName;
        /// <summary>
        /// Backing delegate for the explicit event below; it is raised with the stage about to be
        /// attempted, not necessarily the one that succeeds.
        /// </summary>
        private EventHandler<RestrictedDomainMode> _onRestrictedDomainMethodChanged;

        public RestrictedDomainService(IRestrictionModeController restrictionModeController,
            IAlternativeDomainService alternativeDomainService,
            ITimeProvider timeProvider, IPtrDomainService ptrManager, IRestrictedDomainSettings settingsStorage)
        {
            _restrictionModeController = restrictionModeController;
            _alternativeDomainService = alternativeDomainService;
            _timeProvider = timeProvider;
            _ptrManager = ptrManager;
            _settingsStorage = settingsStorage;
        }

        /// <summary>
        /// Also resets the host name to the default domain, so even the unavailable result returned
        /// when there is no network updates GetHostName.
        /// </summary>
        public AvailableDomain GetDefaultDomain(bool isAvailable = true)
        {
            var availableDomain = new AvailableDomain {Url = ApiHelper.DefaultApiUrl, IsAvailable = isAvailable, OriginalDomain = ApiHelper.DefaultApiDomain};
            _hostName = ApiHelper.DefaultApiDomain;
            availableDomain.IsProxy = false;
            return availableDomain;
        }

        public async Task<AvailableDomain> GetAvailableDomain()
        {
            // With no network, every probe and the settings write are skipped and no mode event is
            // raised.
            if (!await _restrictionModeController.IsNetworkAvailable())
            {
                return GetDefaultDomain(false);
            }

            if (await _restrictionModeController.IsDomainAvailable(ApiHelper.DefaultApiUrl))
            {
                _onRestrictedDomainMethodChanged?.Invoke(this, new RestrictedDomainMode(RestrictedApiMode.Standard));
                return GetDefaultDomain();
            }

            // The stored domain is consulted only after the default fails; on this path its
            // OriginalDomain becomes the host name and no mode event fires.
            var availableDomain = await _settingsStorage.GetAvailableDomain();
            var availableDomainResult = availableDomain;
            if (availableDomainResult != null && await _restrictionModeController.IsDomainAvailable(availableDomainResult.Url))
            {
                _hostName = availableDomainResult.OriginalDomain;
                return availableDomainResult;
            }


            // Tried in the order PTR, time-based domain, time-based IP. The first two return null
            // on failure, so ?? moves on. The last never returns null and falls back to the
            // default domain marked available.
            availableDomain = await GetDecipheredDomain() ??
                              await RetrieveTimeBasedAlternativeDomain() ??
                              await RetrieveAlternativeDomain();

            // Saved before the HasUrl check, so whatever the chain produced, including the default
            // fallback, becomes the stored candidate for the next call.
            await _settingsStorage.SetAvailableDomain(availableDomain);

            return availableDomain != null && availableDomain.HasUrl ? availableDomain : GetDefaultDomain(false);


        }

        /// <summary>
        /// Exceptions from the lookup or the probe become null, so the caller's chain continues.
        /// </summary>
        private async Task<AvailableDomain> RetrieveTimeBasedAlternativeDomain()
        {
            try
            {
                _onRestrictedDomainMethodChanged?.Invoke(this, new RestrictedDomainMode(RestrictedApiMode.TimeDomain));
                // The URL depends on the current UTC time from the time provider; the result keeps
                // the default domain as OriginalDomain and is not flagged as a proxy.
                var url = await _alternativeDomainService.GetTimeBasedAlternativeDomain(_timeProvider.NowUtc());

                if (!await _restrictionModeController.IsDomainAvailable(url))
                    return null;

                var availableDomain = new AvailableDomain
                {
                    Url = url,
                    IsProxy = false,
                    OriginalDomain = ApiHelper.DefaultApiDomain
                };

                _hostName = ApiHelper.DefaultApiDomain;

                return availableDomain;
            }
            catch (Exception)
            {
                return null;
            }
        }

        private async Task<AvailableDomain> RetrieveAlternativeDomain()
        {
            try
            {
                _onRestrictedDomainMethodChanged?.Invoke(this, new RestrictedDomainMode(RestrictedApiMode.TimeProxy));
                // Unlike the time-based domain, this result is flagged as a proxy while still
                // naming the default domain as OriginalDomain.
                var url = await _alternativeDomainService.GetTimeBasedAlternativeIp(_timeProvider.NowUtc());

                if (!await _restrictionModeController.IsDomainAvailable(url))
                    return GetDefaultDomain(true);
                
                var availableDomain = new AvailableDomain
                {
                    Url = url,
                    IsProxy = true,
                    OriginalDomain = ApiHelper.DefaultApiDomain
                };

                _hostName = ApiHelper.DefaultApiDomain;

                return availableDomain;
            }
            catch (Exception)
            {

                // Because of this catch, failures never escape the fallback chain in
                // GetAvailableDomain.
                return GetDefaultDomain(true);
            }


        }

        /// <summary>
        /// The PTR entry's resolved address becomes the URL, and its PTR host name becomes both
        /// OriginalDomain and the host name. Any failure, including a throwing probe surfaced by
        /// WhenAll, yields null.
        /// </summary>
        private async Task<AvailableDomain> GetDecipheredDomain()
        {

            try
            {
                _onRestrictedDomainMethodChanged?.Invoke(this, new RestrictedDomainMode(RestrictedApiMode.Ptr));
                var ptrEntry = await GetFirstAvailablePtrDomain();
                if (ptrEntry == null) return null;

                var availableDomain = new AvailableDomain();
                availableDomain.Url = ptrEntry.ResolvedAddress;
                availableDomain.IsProxy = false;
                availableDomain.IsAvailable = true;
                availableDomain.OriginalDomain = ptrEntry.PtrHostName;
                _hostName = ptrEntry.PtrHostName;
                return availableDomain;
            }
            catch (Exception)
            {
                return null;
            }
          
        }


        public string GetHostName()
            => _hostName;

        public event EventHandler<RestrictedDomainMode> OnRestrictedDomainMethodChanged
        {
            add => _onRestrictedDomainMethodChanged += value;
            remove => _onRestrictedDomainMethodChanged -= value;
        }

        /// <summary>
        /// All probes start at once. ToList forces the Select, so each probe task is created once
        /// rather than again when WhenAll and FirstOrDefault re-enumerate. The winner is the first
        /// available entry in list order, not the fastest. If none is available, or the list is
        /// empty, FirstOrDefault yields a default tuple whose Entry is null.
        /// </summary>
        private async Task<PtrEntry> GetFirstAvailablePtrDomain()
        {
            var ptrDomains = await _ptrManager.GetAllPtrDomains();
            var checks = ptrDomains.Select(CheckPtrDomain).ToList();
            await Task.WhenAll(checks.Select(check => check.IsAvailable));
            // Reading .Result does not block here, because WhenAll has already completed every
            // task.
            return checks.FirstOrDefault(check => check.IsAvailable.Result).Entry;
        }

        /// <summary>
        /// Pairs each entry with its pending probe so a result can be matched back to its entry.
        /// </summary>
        private (PtrEntry Entry, Task<bool> IsAvailable) CheckPtrDomain(PtrEntry ptrEntry)
            => (ptrEntry, _restrictionModeController.IsDomainAvailable(ptrEntry.ResolvedAddress, 2));
    }
}
