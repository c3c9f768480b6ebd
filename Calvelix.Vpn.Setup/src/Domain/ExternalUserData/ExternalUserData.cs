/*
 * Fetches the user's external connection data from a provider, retrying on failure, and keeps the
 * last successful result. A fetch runs on user login and on every VPN state change except
 * Connecting. Each success updates the cached value, stores the country code in settings when the
 * result is not secured, and then raises ExternalUserDataChanged. GetLatestExternalUserData
 * returns the cached value and fetches only when nothing has succeeded yet.
 */
using System.Threading.Tasks;
using Calvelix.Domain.Authentication;
using Calvelix.Domain.Settings;
using Calvelix.Domain.VPN;
using System;

namespace Calvelix.Domain.ExternalUserData
{
    public class ExternalUserData : IExternalUserData, IListenVpnStateChange, IListenUserLogin
    {
        private readonly IExternalUserDataProvider _externalUser;
        private readonly SettingsStorage _settings;
        /// <summary>
        /// Null until the first successful fetch, and set only on success, so a failed run keeps
        /// the previous value.
        /// </summary>
        private ExternalUserDataInfo _lastExternalUserData;

        public ExternalUserData(IExternalUserDataProvider externalUser, SettingsStorage settings)
        {
            _externalUser = externalUser;
            _settings = settings;
        }

        public event EventHandler<ExternalUserDataInfo> ExternalUserDataChanged;

        /// <summary>
        /// This handler is async void, so the caller cannot await it and gets control back at the
        /// first await.
        /// </summary>
        public async void OnVpnStateChange(VpnStateChangedEventArgs args)
        {
            // Connecting is a transitional state, so no lookup runs for it; every other state
            // triggers one.
            if (args.State == VpnState.Connecting)
            {
                return;
            }

            await GetExternalUserData();
        }

        public async void OnUserLoggedIn(User user)
        {
            await GetExternalUserData();
        }

        public async Task<ExternalUserDataInfo> GetExternalUserData()
        {
            // It makes up to 10 attempts with a 2000 ms pause after each failure, including the
            // last one. A complete failure therefore takes at least 20 seconds and returns null,
            // leaving the cache and settings untouched and raising no event.
            for (int i = 0; i < 10; i++)
            {
                var result = await _externalUser.GetExternalUserData();
                if (result.Success)
                {
                    var info = result.Value;
                    _lastExternalUserData = info;
                    // Settings are saved before the event is raised, so a handler that reads the
                    // stored country code sees the new value.
                    await PersistUserCountry(info);
                    ExternalUserDataChanged?.Invoke(this, info);
                    return info;
                }
            
                await Task.Delay(2000);
            }

            return null;
        }

        public async Task<ExternalUserDataInfo> GetLatestExternalUserData()
        {
            // Any cached value is returned without checking the network again. If there is none,
            // the full retry loop runs, which can still return null.
            return _lastExternalUserData ?? await GetExternalUserData();
        }

        private async Task PersistUserCountry(ExternalUserDataInfo info)
        {
            //store user country for unsecured users. 
            //For secured user we just want to send event, but not store CountryCode
            if (!info.Secured)
            {
                var isoCode = await _settings.GetUsersCountryIsoCode();
                // The code is written only when it differs from the stored one. For example, if
                // "DE" is stored and "DE" arrives, no save happens.
                if (isoCode != info.CountryCode)
                {
                    await _settings.SaveUserCountryIsoCode(info.CountryCode);
                }
            }
        }
    }
}
