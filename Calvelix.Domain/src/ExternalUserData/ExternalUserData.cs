/*
 * Fetches external user data from a provider with retries, caches the latest success, stores its
 * country code in settings unless the result is secured, and raises ExternalUserDataChanged. A
 * fetch is triggered by user login and by every VPN state change except Connecting.
 * GetLatestExternalUserData serves the cached value when one exists.
 * CheckExternalUserDataIsRestricted makes a single attempt and reports the IsRestricted flag
 * through its own event.
 */
using System.Threading.Tasks;
using Caliburn.Micro;
using Calvelix.Domain.Authentication;
using Calvelix.Domain.Settings;
using Calvelix.Domain.VPN;
using Calvelix.Domain.VPN.Events;

namespace Calvelix.Domain.ExternalUserData
{
    public class ExternalUserData : IExternalUserData, IListenUserLogin, IHandle<VpnStateChanged>
    {
        private readonly IExternalUserDataProvider _externalUser;
        private readonly SettingsStorage _settings;
        private readonly ExternalUserDataOptions _options;
        private ExternalUserDataInfo? _latestExternalUserData;

        public event EventHandler<ExternalUserDataInfo>? ExternalUserDataChanged;
        public event EventHandler<bool>? OnExternalUserDataIsRestrictedChanged;

        public ExternalUserData(IExternalUserDataProvider externalUser, SettingsStorage settings,
            ExternalUserDataOptions options)
        {
            _externalUser = externalUser;
            _settings = settings;
            _options = options;
        }

        public async Task HandleAsync(VpnStateChanged message, CancellationToken cancellationToken)
        {
            // Connecting is skipped; every other state triggers a fetch with the default ten
            // retries.
            if (message.State == VpnState.Connecting)
            {
                return;
            }

            await GetExternalUserData();
        }

        /// <summary>
        /// This returns void, so the caller cannot await the fetch it starts.
        /// </summary>
        public async void OnUserLoggedIn(User user)
        {
            await GetExternalUserData();
        }

        public async Task CheckExternalUserDataIsRestricted()
        {
            // With a single attempt the loop also skips the delay, so a failure returns null at
            // once and no event fires.
            ExternalUserDataInfo? externalUserData = await GetExternalUserData(1);

            if (externalUserData is not null)
            {
                OnExternalUserDataIsRestrictedChanged?.Invoke(this, externalUserData.IsRestricted);
            }
        }

        public async Task<ExternalUserDataInfo?> GetExternalUserData(int retries = 10)
        {
            // With the default of 10, up to ten provider calls are made, and each failure,
            // including the last, is followed by RetrieveRetryInterval, so a full failure waits
            // ten intervals before returning null.
            for (int numberOfRetries = 0; numberOfRetries < retries; numberOfRetries++)
            {
                FluentResults.Result<ExternalUserDataInfo> result = await _externalUser.GetExternalUserData(0);
                if (!result.IsSuccess)
                {
                    if (retries != 1)
                    {
                        await Task.Delay(_options.RetrieveRetryInterval);
                    }

                    continue;
                }

                ExternalUserDataInfo userInfo = result.Value!;
                // The cache changes only on success, so a failed fetch leaves the previous value
                // in place.
                _latestExternalUserData = userInfo;
                await TrySaveCountryCode(userInfo);
                ExternalUserDataChanged?.Invoke(this, userInfo);
                return userInfo;
            }

            return null;
        }

        public async Task<ExternalUserDataInfo?> GetLatestExternalUserData()
        {
            // Once any fetch has succeeded, the cached value is returned without calling the
            // provider again.
            if (_latestExternalUserData is not null)
            {
                return _latestExternalUserData;
            }

            return await GetExternalUserData();
        }

        private async Task TrySaveCountryCode(ExternalUserDataInfo e)
        {
            // Secured results leave the stored country code untouched; otherwise it is written
            // only when it differs from the saved one.
            if (e.Secured)
            {
                return;
            }

            string currentCountryCode = await _settings.GetUsersCountryIsoCode();
            if (currentCountryCode != e.CountryCode)
            {
                await _settings.SaveUserCountryIsoCode(e.CountryCode);
            }
        }
    }
}
