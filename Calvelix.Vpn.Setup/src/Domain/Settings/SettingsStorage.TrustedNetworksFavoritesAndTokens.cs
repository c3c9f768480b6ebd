/*
 * Reads and updates individual user settings through the loaded user settings object and SetAsync.
 * Trusted networks and favorite locations are loaded first, changed in place on the loaded list
 * and written back; then, as with token deletion, the matching change event is raised after the
 * save. The read methods each load the settings afresh and return one property, with null mapped
 * to a default for some of them.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Calvelix.Domain.Antivirus.AntivirusReminder;
using Calvelix.Domain.Functional;
using Calvelix.Domain.Locations;

namespace Calvelix.Domain.Settings
{
	public partial class SettingsStorage : Interfaces.IDedicatedIpSettingsStorage,
                               Interfaces.IMaliciousNetworkDetectionSettingStorage,
                               Interfaces.IPauseVpnSettings
	{
		#region Trusted network
		public async Task RememberTrustedNetwork(string network)
		{
			var settings = await _settingsStorage.GetUserSettings();
			var trustedNetworks = settings.TrustedNetworks;

			// Duplicates are skipped: when the network is already listed nothing is saved and no
			// TrustedNetworkChange event fires.
			if (!trustedNetworks.Contains(network))
			{
				trustedNetworks.Add(network);

				await SetAsync(i => i.TrustedNetworks = trustedNetworks);

				// Raised only after SetAsync completes, so handlers get the list as it was saved.
				TrustedNetworkChange?.Invoke(this, trustedNetworks);
			}
		}
		#endregion

		#region Locations
		public async Task RemoveFavoriteLocationAsync(Guid locationId)
		{
			var settings = await _settingsStorage.GetUserSettings();
			var locations = settings.FavoriteLocations;

			// Removing an id that is not a favorite does nothing: there is no save and no
			// LocationListChange event.
			if (locations.Contains(locationId))
			{
				locations.Remove(locationId);

				await SetAsync(i => i.FavoriteLocations = locations);

				LocationListChange?.Invoke(this, locations);
			}
		}
		#endregion

		#region Tokens
		public async Task DeleteTokensAsync()
		{
			await SetAsync(i => i.PrivateKeyXml = null);

			// Subscribers receive null as the event argument once the private key has been
			// cleared.
			SaveTokens?.Invoke(this, null);
		}
		#endregion

		#region Generic settings 

		public async Task RestoreDefaultSettingsAsync()
		{
			await SetAsync(RestoreDefaults);
		}

		public async Task ResetFamilySetting()
		{
			await SetAsync(i => i.CurrentFamilyId = null);
		}

		#endregion

		#region AutoConnect
		public async Task<bool> IsAutoConnectEnabled() => (await _settingsStorage.GetUserSettings()).AutoConnectEnabled;

		public async Task<Location> GetAutoConnectLocation() => (await _settingsStorage.GetUserSettings()).AutoConnectLocation;
		#endregion

		#region Clean web settings
		public async Task<bool> GetCleanWebEnabled() => (await _settingsStorage.GetUserSettings()).CleanWebEnabled;

		public async Task<bool> GetSplitTunnelingState() => (await _settingsStorage.GetUserSettings()).SplitTunneling;
		#endregion

		#region Culture
		/// <summary>
		/// A null culture name is returned as an empty string.
		/// </summary>
		public async Task<string> GetCultureNameAsync() => (await _settingsStorage.GetUserSettings()).CultureName ?? string.Empty;
		#endregion

		#region AlternativeIPs
        public async Task<List<string>> GetAlternativeIPs()
        {
            var item = await _settingsStorage.GetUserSettings();

            return item.AlternativeIps;
        }
		#endregion

		#region Antivirus
		
		/// <summary>
		/// A null reminder becomes Option.None, so this never returns null.
		/// </summary>
		public async Task<Option<AntivirusReminder>> GetAntivirusReminder() => (await _settingsStorage.GetUserSettings()).AntivirusReminder ?? Option<AntivirusReminder>.None;

		public async Task<DateTime?> GetAntivirusSetupFinishedTime() => (await _settingsStorage.GetUserSettings()).AntivirusSetupFinishedAtTime;

		#endregion
    }
}
