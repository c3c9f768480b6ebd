/*
 * Keeps a network profile for each main adapter IPv4 address and stores the optimal locations and
 * their prefetch time in it. Initialize and every NetworkChanged message reload the current
 * profile from user settings storage, keyed by the observer's MainAdapterIPv4, and then publish
 * NetworkProfileChanged. An async lock serializes reloading and saving, so a save cannot write
 * into a profile while it is being swapped.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using Calvelix.Domain;
using Calvelix.Domain.Locations;
using Calvelix.Domain.Network;
using Calvelix.Domain.Network.Events;
using Calvelix.Domain.Settings;
using Calvelix.Utilities;

namespace Calvelix.Infrastructure.Network;

public class NetworkProfileManager : INetworkProfileManager, IInitialization, IHandle<NetworkChanged>
{
    private const string DefaultProfile = "Default";
    private readonly IUserSettingsStorage _settingsStorage;
    private readonly INetworkObserver _networkObserver;
    private readonly IEventAggregator _eventAggregator;
    /// <summary>
    /// First assigned by UpdateCurrentProfile. The getters read it without the lock, so Initialize
    /// must complete before they are called.
    /// </summary>
    private NetworkProfile _currentProfile = null!;

    public event EventHandler? OptimalLocationsSaved;
    
    private readonly AsyncLock _lock = new();

    public NetworkProfileManager(IUserSettingsStorage settingsStorage, INetworkObserver networkObserver, IEventAggregator eventAggregator)
    {
        _settingsStorage = settingsStorage;
        _networkObserver = networkObserver;
        _eventAggregator = eventAggregator;
    }

    public async Task HandleAsync(NetworkChanged message, CancellationToken cancellationToken)
    {
        await UpdateCurrentProfile();
    }

    public async Task Initialize()
    {
        await UpdateCurrentProfile();
    }
    
    public DateTimeOffset GetLastLocationPrefetchTime()
    {
        return _currentProfile.LastLocationPrefetchTime;
    }

    public async Task SaveOptimalLocations(List<Location> locations)
    {
        using (await _lock.LockAsync())
        {
            // Clears and refills the existing list in place, so any reference to it obtained from
            // GetOptimalLocations sees the new contents.
            _currentProfile.LastLocationPrefetchTime = DateTimeOffset.UtcNow;
            _currentProfile.OptimalLocations.Clear();
            _currentProfile.OptimalLocations.AddRange(locations);

            // The profile is saved before OptimalLocationsSaved is raised, and the event runs
            // while the lock is still held.
            await _settingsStorage.Save(_currentProfile);

            OptimalLocationsSaved?.Invoke(this, EventArgs.Empty);
        }
    }

    public IEnumerable<Location> GetOptimalLocations()
    {
        // Returns the live list, so a later SaveOptimalLocations changes what callers enumerate.
        return _currentProfile.OptimalLocations;
    }

    private async Task UpdateCurrentProfile()
    {
        using (await _lock.LockAsync())
        {
            var profileId = _networkObserver.MainAdapterIPv4;

            // A null or empty IPv4 falls back to the shared "Default" profile.
            if (string.IsNullOrEmpty(profileId))
                profileId = DefaultProfile;

            // An unknown id starts a new, empty profile, which is not stored until
            // SaveOptimalLocations runs.
            _currentProfile = await _settingsStorage.GetNetworkProfile(profileId) ?? new NetworkProfile {Id = profileId};

            await _eventAggregator.PublishOnCurrentThreadAsync(new NetworkProfileChanged());
        }
    }
}
