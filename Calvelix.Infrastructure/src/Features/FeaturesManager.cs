/*
 * Keeps a cached list of the features available to the signed-in user and tells subscribers when
 * that list changes. The list is filled straight from the login payload when it carries features,
 * otherwise fetched from the user client once a cooldown has passed and the user is logged in.
 * Logging out clears it. The handlers share the cached list, the last sync time and the login
 * flag, and run one at a time under an async lock. An AvailableFeaturesChanged event is published
 * only when the new list differs from the old one as a set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using NLog;
using LogManager = NLog.LogManager;
using Calvelix.API.Clients;
using Calvelix.Domain.Authentication.Events;
using Calvelix.Domain.Features.FeaturesAvailability;
using Calvelix.Domain.Features.FeaturesAvailability.Events;
using Calvelix.Domain.Network.Events;
using Calvelix.Infrastructure.Features.Mappers;
using Calvelix.Utilities;
using Calvelix.Utilities.Timing;

namespace Calvelix.Infrastructure.Features
{
    public class FeaturesManager : IFeatureAvailabilityProvider,
                                   IHandle<UserLoggedIn>,
                                   IHandle<UserLoggedOut>,
                                   IHandle<NetworkAvailabilityChanged>
    {
        /// <summary>
        /// Taken by the three event handlers so that login, logout and network refreshes cannot
        /// overlap and leave the list or sync time half updated.
        /// </summary>
        private readonly AsyncLock _lock = new();

        private static readonly Logger _logger = LogManager.GetCurrentClassLogger();

        private readonly IUserClient _userClient;
        private readonly TimeSpan _featureCheckInterval;
        private readonly ITimeProvider _timeProvider;
        private readonly IEventAggregator _eventAggregator;

        private IReadOnlyList<AvailableFeature> _availableFeatures = Array.Empty<AvailableFeature>();
        /// <summary>
        /// MinValue means "never synced", so the first cooldown check passes: MinValue plus any
        /// interval is still earlier than now.
        /// </summary>
        private DateTimeOffset _featureSyncTime = DateTimeOffset.MinValue;
        /// <summary>
        /// Set before the lock is awaited, so a refresh already holding the lock sees the new login
        /// state at once.
        /// </summary>
        private bool _isUserLoggedIn;

        public FeaturesManager(IUserClient userClient, TimeSpan featureCheckInterval, ITimeProvider timeProvider, IEventAggregator eventAggregator)
        {
            _userClient = userClient;
            _featureCheckInterval = featureCheckInterval;
            _timeProvider = timeProvider;
            _eventAggregator = eventAggregator;
        }

        public async Task<bool> IsFeatureAvailable(AvailableFeature feature)
        {
            // If the feature is present in the list, it is definitely available and there is no need to refresh,
            // because the feature list returned will persist even if the user is logged out.
            if (_availableFeatures.Contains(feature))
            {
                return true;
            }

            // No reason to use lock, because we cannot possibly make this run over and over when the feature is not available.
            await RefreshFeaturesIfNeeded();
            // The refresh may do nothing if the cooldown is still running or the user is logged
            // out, and then the old list answers.
            return _availableFeatures.Contains(feature);
        }

        public bool AreAnyFeaturesAvailable()
        {
            return _availableFeatures.Any();
        }

        public async Task HandleAsync(NetworkAvailabilityChanged message, CancellationToken cancellationToken)
        {
            using (await _lock.LockAsync())
            {
                if (message.IsAvailable)
                {
                    await RefreshFeaturesIfNeeded();
                }
            }
        }

        public async Task HandleAsync(UserLoggedIn message, CancellationToken cancellationToken)
        {
            _isUserLoggedIn = true;

            using (await _lock.LockAsync())
            {
                // This contains available features with user response
                if (message.User.AvailableFeatures is null)
                {
                    await RefreshFeaturesIfNeeded();
                    return;
                }

                // Features from the login payload are used as they are, with no network call. The
                // sync time is stamped so the next refresh waits a full interval.
                var availableFeatures = AvailableFeaturesModelMapper.MapFeatures(message.User.AvailableFeatures);
                await SetNewFeatures(availableFeatures);
                _featureSyncTime = _timeProvider.NowUtc();
            }
        }

        public async Task HandleAsync(UserLoggedOut message, CancellationToken cancellationToken)
        {
            _isUserLoggedIn = false;

            using (await _lock.LockAsync())
            {
                await ClearFeatures();
            }
        }

        private async Task RefreshFeaturesIfNeeded()
        {
            // A refresh needs both conditions: the cooldown has run out and a user is logged in.
            if (!ShouldRefreshFeatures() || !_isUserLoggedIn)
            {
                return;
            }

            await GetAndSetFeatures();
            // The time is stamped even when the fetch failed, because GetAndSetFeatures swallows
            // its errors. A failed attempt therefore also starts the cooldown.
            _featureSyncTime = _timeProvider.NowUtc();
        }

        /// <summary>
        /// With a 5-minute interval and a last sync at 12:00, this returns true only after 12:05,
        /// never at exactly 12:05.
        /// </summary>
        private bool ShouldRefreshFeatures()
        {
            // Act like a cooldown
            return _featureSyncTime.Add(_featureCheckInterval) < _timeProvider.NowUtc();
        }

        private async Task GetAndSetFeatures()
        {
            try
            {
                // The fetch gets 10 seconds. A timeout ends in the catch below like any other
                // error.
                using var cancellation = new CancellationTokenSource(TimeSpan.FromSeconds(10));
                var user = await _userClient.GetUser(cancellation.Token);
                var availableFeatures = AvailableFeaturesModelMapper.MapFeatures(user.AvailableFeatures);
                await SetNewFeatures(availableFeatures);
            }
            catch (Exception e)
            {
                // On any failure the cached list is kept as it was and no event is published.
                _logger.Warn(e, "Failed to fetch user features.");
            }
        }

        private async Task ClearFeatures()
        {
            // Resetting the sync time means the next login or network refresh is not held back by
            // the old cooldown.
            _featureSyncTime = DateTimeOffset.MinValue;
            await SetNewFeatures(Array.Empty<AvailableFeature>());
        }

        private async Task SetNewFeatures(IReadOnlyList<AvailableFeature> newFeatures)
        {
            // Both lists are compared as sets, so order and duplicates are ignored: [A, B] and [B,
            // A, A] count as the same, and no event is raised.
            if (FeaturesAreSame(newFeatures))
            {
                return;
            }

            // The field is replaced before publishing, so event handlers that query this class see
            // the new list.
            _availableFeatures = newFeatures;
            await NotifyFeaturesChanged(newFeatures);
        }

        private bool FeaturesAreSame(IEnumerable<AvailableFeature> features)
        {
            var available = new HashSet<AvailableFeature>(_availableFeatures);
            var received = new HashSet<AvailableFeature>(features);
            return received.SetEquals(available);
        }

        private async Task NotifyFeaturesChanged(IReadOnlyList<AvailableFeature> availableFeatures)
        {
            // The event is awaited on the current thread. When called from a handler, subscribers
            // run while the lock is still held.
            await _eventAggregator.PublishOnCurrentThreadAsync(new AvailableFeaturesChanged { AvailableFeatures = availableFeatures });
        }
    }
}
