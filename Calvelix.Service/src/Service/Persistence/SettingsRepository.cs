/*
 * Translates between one stored ServiceSettings object and smaller per-area views: VPN,
 * notifications, locations, split tunneling, analytics, UI and kill switch. Each getter reads the
 * whole object from ISettingsStorage once and copies only its own area's fields into a new view
 * object. Each setter and update method goes through the private Save helper. Save reads the whole
 * object, applies one change through a callback and writes the whole object back. The storage
 * reference is the only state kept, and the methods need no particular call order.
 */
using Calvelix.Domain.Features.SplitTunneling;
using Calvelix.Domain.Locations;
using Calvelix.Domain.VPN;
using Calvelix.Domain.Wireguard;
using Calvelix.Service.Settings;
using Calvelix.Service.SplitTunneling;

namespace Calvelix.Service.Persistence;

/// <summary>
/// Maps between the single stored ServiceSettings object and the smaller settings views, one
/// storage read per getter.
/// </summary>
public class SettingsRepository : ISettingsRepository
{
    /// <summary>
    /// Every getter and every Save call goes through this storage, so what a read returns depends
    /// entirely on what the storage hands back.
    /// </summary>
    private readonly ISettingsStorage _storage;

    public SettingsRepository(ISettingsStorage storage)
    {
        // The argument is stored as given and is not checked for null, so a null storage fails
        // only at the first getter or save.
        _storage = storage;
    }

    public VpnSettings GetVpnSettings()
    {
        // The returned view shares its lists with this freshly read object, so mutating them does
        // not persist anything.
        ServiceSettings serviceSettings = _storage.Get();

        // Only these ten fields are copied into the view; the other fields of the same read, such
        // as notification or location settings, are dropped.
        return new VpnSettings
        {
            IsAutoConnectEnabled = serviceSettings.IsAutoConnectEnabled,
            IsCleanWebEnabled = serviceSettings.IsCleanWebEnabled,
            IsTransferredDataEnabled = serviceSettings.IsTransferredDataEnabled,
            LastUsedVpnProtocol = serviceSettings.LastUsedVpnProtocol,
            OptimalLocationType = serviceSettings.OptimalLocationType,
            PauseVpnEnd = serviceSettings.PauseVpnEnd,
            RecentManualLocations = serviceSettings.RecentManualLocations,
            TrustedNetworks = serviceSettings.TrustedNetworks,
            VpnProtocolType = serviceSettings.VpnProtocolType,
            WireguardKeyPair = serviceSettings.WireguardKeyPair
        };
    }

    public void SaveLastUsedVpnProtocol(int protocol)
    {
        // Stores a plain int in LastUsedVpnProtocol, a separate field from VpnProtocolType, which
        // SaveVpnProtocol fills with a VpnProtocol value; neither setter touches the other field.
        Save(settings => settings.LastUsedVpnProtocol = protocol);
    }

    public void SaveIsAutoConnectEnabled(bool autoConnectEnabled)
    {
        Save(settings => settings.IsAutoConnectEnabled = autoConnectEnabled);
    }

    public void SaveVpnProtocol(VpnProtocol vpnProtocol)
    {
        Save(settings => settings.VpnProtocolType = vpnProtocol);
    }

    public void SaveTrustedNetwork(string ssid)
    {
        // The membership check keeps an SSID from being stored twice, so saving the same network
        // again changes nothing.
        Save(settings =>
        {
            if (settings.TrustedNetworks.Contains(ssid))
            {
                // Returning early only ends the callback, so Save still writes the unchanged
                // settings back to storage.
                return;
            }

            settings.TrustedNetworks.Add(ssid);
        });
    }

    public void RemoveFromTrustedNetworks(string ssid)
    {
        // Removing an SSID that is not in the list is a no-op, but the settings are still written
        // back.
        Save(settings => settings.TrustedNetworks.Remove(ssid));
    }

    public void SaveIsCleanWebEnabled(bool cleanWebEnabled)
    {
        Save(settings => settings.IsCleanWebEnabled = cleanWebEnabled);
    }

    public void SaveIsTransferredDataEnabled(bool isEnabled)
    {
        Save(settings => settings.IsTransferredDataEnabled = isEnabled);
    }

    /// <summary>
    /// The callback edits the stored list in place and the change is saved afterwards. An exception
    /// thrown inside it aborts the save.
    /// </summary>
    public void UpdateRecentManualLocations(Action<List<ManualLocation>> updateManualLocations)
    {
        // A null callback throws when invoked, after the settings have been read but before
        // anything is written.
        Save(settings => updateManualLocations.Invoke(settings.RecentManualLocations));
    }

    public void SaveWireguardKeyPair(KeyPair pair)
    {
        Save(settings => settings.WireguardKeyPair = pair);
    }

    public void SavePauseVpnEnd(DateTime? pauseVpnEnd)
    {
        // Passing null clears the stored pause end; a non-null value is stored exactly as given,
        // with no time zone conversion.
        Save(settings => settings.PauseVpnEnd = pauseVpnEnd);
    }

    public NotificationSettings GetNotificationSettings()
    {
        ServiceSettings serviceSettings = _storage.Get();

        // The notification view copies just the two notification flags from the full read.
        return new NotificationSettings
        {
            IsKillSwitchNotificationsEnabled = serviceSettings.IsKillSwitchNotificationsEnabled,
            IsfVpnStatusNotificationsEnabled = serviceSettings.IsfVpnStatusNotificationsEnabled
        };
    }

    public void SaveIsfVpnStatusNotificationsEnabled(bool notificationsEnabled)
    {
        Save(settings => settings.IsfVpnStatusNotificationsEnabled = notificationsEnabled);
    }

    public void SaveKillSwitchNotificationsEnabled(bool killSwitchNotificationsEnabled)
    {
        Save(settings => settings.IsKillSwitchNotificationsEnabled = killSwitchNotificationsEnabled);
    }

    public LocationSettings GetLocationSettings()
    {
        ServiceSettings serviceSettings = _storage.Get();

        return new LocationSettings
        {
            AutoConnectLocation = serviceSettings.AutoConnectLocation,
            FavoriteLocations = serviceSettings.FavoriteLocations,
            LastLocation = serviceSettings.LastLocation,
            LastOptimalLocation = serviceSettings.LastOptimalLocation,
            RecentLocations = serviceSettings.RecentLocations
        };
    }

    public void UpdateRecentLocations(Action<List<Location>> updateRecentLocations)
    {
        // Works like UpdateRecentManualLocations: the callback edits settings.RecentLocations in
        // place, and the whole object is saved once the callback returns.
        Save(settings => updateRecentLocations.Invoke(settings.RecentLocations));
    }

    public void UpdateFavoriteLocations(Action<List<Guid>> updateFavoriteLocations)
    {
        // Favorites are kept as Guid values rather than Location objects, so the callback edits a
        // list of ids.
        Save(settings => updateFavoriteLocations.Invoke(settings.FavoriteLocations));
    }

    public void SaveLastLocation(Location lastLocation)
    {
        Save(settings => settings.LastLocation = lastLocation);
    }

    /// <summary>
    /// Records an optimal pick both as the last location and as the last optimal location, so both
    /// fields point at the same object after saving.
    /// </summary>
    public void SaveLastLocation(OptimalLocation lastLocation)
    {
        Save(settings =>
        {
            settings.LastLocation = lastLocation;
            settings.LastOptimalLocation = lastLocation;
        });
    }

    public void SaveAutoConnectLocation(Location autoConnectLocation)
    {
        // Overwrites only the auto-connect location and leaves LastLocation and
        // LastOptimalLocation as they were.
        Save(settings => settings.AutoConnectLocation = autoConnectLocation);
    }

    public SplitTunnelingSettings GetSplitTunnelingSettings()
    {
        ServiceSettings serviceSettings = _storage.Get();

        return new SplitTunnelingSettings
        {
            IsIpSplitTunnelingEnabled = serviceSettings.IsIpSplitTunnelingEnabled,
            IsReverseAppSplitTunnelingEnabled = serviceSettings.IsReverseAppSplitTunnelingEnabled,
            IsSplitTunnelingEnabled = serviceSettings.IsSplitTunnelingEnabled,
            ReverseSplitTunnelingApplications = serviceSettings.ReverseSplitTunnelingApplications,
            SplitTunnelingApplications = serviceSettings.SplitTunnelingApplications,
            SplitTunnelingWebsites = serviceSettings.SplitTunnelingWebsites,
            BypassedIps = serviceSettings.BypassedIps
        };
    }

    public void SaveIsSplitTunnelingEnabled(bool splitTunnelingEnabled)
    {
        Save(settings => settings.IsSplitTunnelingEnabled = splitTunnelingEnabled);
    }

    public void SaveIsReverseAppSplitTunnelingEnabled(bool splitTunnelingEnabled)
    {
        Save(settings => settings.IsReverseAppSplitTunnelingEnabled = splitTunnelingEnabled);
    }

    public void SaveIsIpSplitTunnelingEnabled(bool ipSplitTunnelingEnabled)
    {
        Save(settings => settings.IsIpSplitTunnelingEnabled = ipSplitTunnelingEnabled);
    }

    public void SaveSplitTunnelingApplications(List<UserApplication> applications)
    {
        // The caller's list is assigned in place of the stored one rather than merged into it, so
        // entries missing from the argument are dropped. The same holds for the three list setters
        // below.
        Save(settings => settings.SplitTunnelingApplications = applications);
    }

    public void SaveReverseSplitTunnelingApplications(List<UserApplication> applications)
    {
        Save(settings => settings.ReverseSplitTunnelingApplications = applications);
    }

    public void SaveSplitTunnelingWebsites(List<string> domains)
    {
        Save(settings => settings.SplitTunnelingWebsites = domains);
    }

    public void SaveBypassedIps(List<BypassedIp> bypassedIps)
    {
        Save(settings => settings.BypassedIps = bypassedIps);
    }

    public AnalyticSettings GetAnalyticSettings()
    {
        ServiceSettings serviceSettings = _storage.Get();

        return new AnalyticSettings
        {
            TimeOfFirstConnection = serviceSettings.TimeOfFirstConnection,
            TotalConnectionsCount = serviceSettings.TotalConnectionsCount
        };
    }

    public void SaveTimeOfFirstConnection(DateTime timeOfFirstConnection)
    {
        // Nothing here checks whether a first-connection time is already stored, so each call
        // replaces the earlier value.
        Save(settings => settings.TimeOfFirstConnection = timeOfFirstConnection);
    }

    public void IncreaseTotalConnectionCount()
    {
        // The read, increment and write are not atomic, so two concurrent calls can count only
        // once.
        Save(settings => settings.TotalConnectionsCount++);
    }

    public UiSettings GetUiSettings()
    {
        ServiceSettings serviceSettings = _storage.Get();

        // UI view: three flags recording whether a warning or explanation was shown.
        return new UiSettings
        {
            WasBackgroundServiceWarningShown = serviceSettings.WasBackgroundServiceWarningShown,
            WasIpRotatorInfoShown = serviceSettings.WasIpRotatorInfoShown,
            WasKillSwitchExplained = serviceSettings.WasKillSwitchExplained
        };
    }

    /// <summary>
    /// There is no way to reset this flag here; it only ever moves to true.
    /// </summary>
    public void SaveWasKillSwitchExplained()
    {
        Save(settings => settings.WasKillSwitchExplained = true);
    }

    public void SaveWasIpRotatorInfoShown(bool isIpRotatorInfoShown)
    {
        // Unlike the other two UI flags, this one takes a value, so it can be set back to false.
        Save(settings => settings.WasIpRotatorInfoShown = isIpRotatorInfoShown);
    }

    public void SaveWasBackgroundServiceWarningShown()
    {
        // Like SaveWasKillSwitchExplained, this can only set its flag to true.
        Save(settings => settings.WasBackgroundServiceWarningShown = true);
    }

    public KillSwitchSettings GetKillSwitchSettings()
    {
        ServiceSettings serviceSettings = _storage.Get();

        // The kill switch view also carries the IP rotator flag, which SaveIsIpRotatorEnabled
        // writes.
        return new KillSwitchSettings
        {
            IsIpRotatorEnabled = serviceSettings.IsIpRotatorEnabled,
            IsKillSwitchEnabled = serviceSettings.IsKillSwitchEnabled,
            IsStrictKillSwitchEnabled = serviceSettings.IsStrictKillSwitchEnabled,
            KillSwitchOption = serviceSettings.KillSwitchOption
        };
    }

    public void SaveKillSwitchEnabled(bool isInternetKillEnabled)
    {
        Save(settings => settings.IsKillSwitchEnabled = isInternetKillEnabled);
    }

    public void SaveIsStrictKillSwitchEnabled(bool isStrict)
    {
        Save(settings => settings.IsStrictKillSwitchEnabled = isStrict);
    }

    public void SaveIsIpRotatorEnabled(bool isIpRotatorEnabled)
    {
        Save(settings => settings.IsIpRotatorEnabled = isIpRotatorEnabled);
    }

    public void SaveKillSwitchOption(KillSwitchOptions killSwitchOption)
    {
        Save(settings => settings.KillSwitchOption = killSwitchOption);
    }

    /// <summary>
    /// Every write is a read-modify-write of the whole settings object. Concurrent saves can
    /// overwrite each other's changes because nothing here locks.
    /// </summary>
    private void Save(Action<ServiceSettings> updateSettings)
    {
        // The read must come first so the callback edits the current stored state, and the write
        // must come last so every field the callback left alone goes back unchanged. For example,
        // SaveIsCleanWebEnabled(true) reads all fields, changes only IsCleanWebEnabled and saves
        // the full object with the other fields untouched.
        ServiceSettings serviceSettings = _storage.Get();
        // If the callback throws, execution never reaches the write below, so storage keeps its
        // previous contents.
        updateSettings.Invoke(serviceSettings);
        _storage.Save(serviceSettings);
    }
}
