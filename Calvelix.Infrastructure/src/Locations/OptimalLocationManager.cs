/*
 * Keeps a store of optimal locations in the network profile, filled by a background prefetch, and
 * answers requests from that store or from a fallback. Event handlers and the query methods all go
 * through TryStartPrefetching. It starts DoPrefetch only when a user is logged in, the VPN is
 * disconnected or disabled, no prefetch is running, and either the interval has passed or the
 * caller forces it. DoPrefetch fetches locations from the locations manager and saves them to the
 * network profile, which also supplies the last prefetch time. GetAll waits for any running
 * prefetch, then under _sync returns stored validated locations of the requested type or asks the
 * fallback for one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using NLog;
using Calvelix.Domain.Application;
using Calvelix.Domain.Authentication;
using Calvelix.Domain.Authentication.Events;
using Calvelix.Domain.Locations;
using Calvelix.Domain.Network;
using Calvelix.Domain.Network.Events;
using Calvelix.Domain.Resiliency.Events;
using Calvelix.Domain.VPN;
using Calvelix.Domain.VPN.Events;
using Calvelix.Utilities;
using Calvelix.Utilities.Timing;

namespace Calvelix.Infrastructure.Locations
{
	public class OptimalLocationManager : IOptimalLocationManager,
		Caliburn.Micro.IHandle<IsRestrictedOrAreAllPortsBlockedChanged>,
		Caliburn.Micro.IHandle<NetworkProfileChanged>,
		Caliburn.Micro.IHandle<VpnStateChanged>,
		Caliburn.Micro.IHandle<UserLoggedIn>,
		IDisposable
	{
		private static readonly Logger _logger = LogManager.GetCurrentClassLogger();

		/// <summary>
		/// Guards the check-and-start of a prefetch and the read of stored locations, so two
		/// callers cannot both start a prefetch.
		/// </summary>
		private readonly AsyncLock _sync = new AsyncLock();

		private readonly ITimeProvider _time;

		private readonly IUserManager _userManager;

		private readonly Lazy<IVpnConnectionManager> _vpnConnectionManager;

		private readonly ILocationsManager _locationsManager;

		private readonly ILocationBuilder _locationBuilder;

		private readonly INetworkProfileManager _networkProfiles;

		private readonly IOptimalLocationFallback _locationFallback;

		private readonly TimeSpan _prefetchInterval;

		private CancellationTokenSource? _cancellationTokenSource;

		/// <summary>
		/// Starts as a completed task, so IsPrefetching is false and awaiting it returns at once
		/// before any prefetch has run.
		/// </summary>
		private Task _prefetchTask = Task.CompletedTask;

		public bool IsPrefetching => !_prefetchTask.IsCompleted;

		public OptimalLocationManager(
			ITimeProvider time,
			IUserManager userManager,
			Lazy<IVpnConnectionManager> vpnConnectionManager,
			ILocationsManager locationsManager,
			ILocationBuilder locationBuilder,
			INetworkProfileManager networkProfiles,
			IOptimalLocationFallback locationFallback,
			AppOptions appOptions)
		{
			_time = time;
			_userManager = userManager;
			_vpnConnectionManager = vpnConnectionManager;
			_locationsManager = locationsManager;
			_locationBuilder = locationBuilder;
			_networkProfiles = networkProfiles;
			_locationFallback = locationFallback;
			_prefetchInterval = appOptions.OptimalLocationPrefetchInterval;
		}

		public void Dispose()
		{
			if (_prefetchTask?.Status == TaskStatus.RanToCompletion)
			{
				_prefetchTask?.Dispose();
			}
			_cancellationTokenSource?.Dispose();
		}

		public async Task HandleAsync(IsRestrictedOrAreAllPortsBlockedChanged message, CancellationToken cancellationToken)
		{
			// The running prefetch is cancelled and awaited first, because TryStartPrefetching
			// returns early while one is running; forcing then skips the interval check.
			await CancelCurrentPrefetching();

			await TryStartPrefetching(forcePrefetch: true);
		}

		public async Task HandleAsync(NetworkProfileChanged message, CancellationToken cancellationToken)
		{
			await CancelCurrentPrefetching();

			await TryStartPrefetching();
		}

		public async Task HandleAsync(UserLoggedIn message, CancellationToken cancellationToken)
		{
			await TryStartPrefetching();
		}

		public async Task HandleAsync(VpnStateChanged message, CancellationToken cancellationToken)
		{
			// Only a change to Disconnected triggers a prefetch; CanPrefetch still checks the
			// current state, where Disabled also passes.
			if (message.State != VpnState.Disconnected)
			{
				return;
			}

			await TryStartPrefetching();
		}

		public async Task<Location> GetPrefetchedOrUnresolvedOptimal(OptimalLocationType type)
		{
			return await TryGetExistingOrCached(type, l => l.First(), LocationFallbackType.UnresolvedOptimal);
		}

		public async Task<Location> TryGetExistingOrCached(OptimalLocationType type, Func<IEnumerable<Location>, Location> filter, LocationFallbackType fallbackType = LocationFallbackType.AlreadyPrefetchedOrRandom)
		{
			// Stored locations are returned without checking the interval or starting a prefetch;
			// only when none are stored does it go through Get with a forced prefetch.
			var validatedLocations = GetValidatedLocations(type);
			if (validatedLocations.Any())
			{
				return filter(validatedLocations);
			}

			return await Get(type, filter, fallbackType, forcePrefetch: true);
		}

		public async Task<Location> Get(OptimalLocationType type, Func<IEnumerable<Location>, Location> filter, LocationFallbackType fallbackType = LocationFallbackType.AlreadyPrefetchedOrRandom, bool forcePrefetch = false)
		{
			var locations = await GetAll(type, fallbackType, forcePrefetch);
			return filter(locations);
		}

		public async Task<IEnumerable<Location>> GetAll(OptimalLocationType type, LocationFallbackType fallbackType = LocationFallbackType.AlreadyPrefetchedOrRandom, bool forcePrefetch = false)
		{
			// A possible prefetch is started and then awaited, so the read below sees its saved
			// result when it succeeded.
			await TryStartPrefetching(forcePrefetch);

			await EnsurePrefetchingIsNotRunning();

			using (await _sync.LockAsync())
			{
				// Stored locations count only while the interval has not passed; once they are
				// stale, the fallback receives them instead.
				if (!IsNextPrefetchTime())
				{
					var locations = GetValidatedLocations(type);
					if (locations.Any())
					{
						return locations;
					}
				}

				return await GetLocationFallback(fallbackType, type);
			}
		}

		private async Task TryStartPrefetching(bool forcePrefetch = false)
		{
			if (!CanPrefetch(forcePrefetch))
			{
				return;
			}

			// IsPrefetching is checked again under the lock because another caller may have
			// started a prefetch after CanPrefetch ran.
			using (await _sync.LockAsync())
			{
				if (IsPrefetching)
				{
					return;
				}

				_cancellationTokenSource = new CancellationTokenSource();
				// The task is stored without being awaited, so the lock is released while the
				// prefetch runs; GetAll and CancelCurrentPrefetching await it later.
				_prefetchTask = DoPrefetch(_cancellationTokenSource.Token);
			}
		}

		private async Task DoPrefetch(CancellationToken token)
		{
			try
			{
				var preferredLocations = await _locationsManager.GetOptimalLocations();
				// A cancelled prefetch discards the fetched list, and the cancellation exception
				// is caught below and logged like any other failure; an empty result also leaves
				// the stored locations unchanged.
				token.ThrowIfCancellationRequested();

				if (!preferredLocations.Any())
				{
					return;
				}

				await _networkProfiles.SaveOptimalLocations(preferredLocations);
			}
			catch
			{
				_logger.Error("Failed to prefetch optimal locations.");
			}
		}

		private async Task CancelCurrentPrefetching()
		{
			// The token is checked only after the fetch returns, so cancelling cannot cut the
			// fetch itself short.
			_cancellationTokenSource?.Cancel();
			await EnsurePrefetchingIsNotRunning();
		}

		private async Task EnsurePrefetchingIsNotRunning()
		{
			await _prefetchTask;
		}

		private bool CanPrefetch(bool forcePrefetch = false)
		{
			if (!_userManager.IsUserLoggedIn() || !IsDisconnected())
			{
				return false;
			}

			if (IsPrefetching)
			{
				return false;
			}

			// With an interval of 3600 seconds and a last prefetch 1000 seconds ago, only a forced
			// call gets past this line.
			return IsNextPrefetchTime() || forcePrefetch;
		}

		private bool IsDisconnected()
		{
			try
			{
				// Any exception here, including one from creating the lazy manager, counts as not
				// disconnected and so blocks prefetching.
				var vpnConnectionManager = GetVpnConnectionManager();
				// Disabled also counts as not connected.
				return vpnConnectionManager.VpnState == VpnState.Disconnected || vpnConnectionManager.VpnState == VpnState.Disabled;
			}
			catch
			{
				_logger.Error("Failed to check if currently not connected.");
				return false;
			}
		}

		private bool IsNextPrefetchTime()
		{
			var lastPrefetchTime = _networkProfiles.GetLastLocationPrefetchTime();
			// The comparison is strict: with a 600-second interval, a prefetch 600 seconds ago is
			// not yet due, and one 601 seconds ago is.
			return (_time.NowUtcWithOffset() - lastPrefetchTime).TotalSeconds > _prefetchInterval.TotalSeconds;
		}

		private List<Location> GetValidatedLocations(OptimalLocationType type)
		{
			// A new list is built on each call, keeping only the requested type and locations the
			// builder accepts.
			return _networkProfiles.GetOptimalLocations().Where(l => l.OptimalType == type && _locationBuilder.IsDomainLocationValid(l)).ToList();
		}

		private IVpnConnectionManager GetVpnConnectionManager()
		{
			return _vpnConnectionManager.Value;
		}

		private async Task<List<Location>> GetLocationFallback(LocationFallbackType fallbackType, OptimalLocationType type)
		{
			var result = new List<Location>();
			var validatedLocations = GetValidatedLocations(type);

			// The fallback may return no value, and then the caller gets an empty list.
			var fallbackLocation = await _locationFallback.Get(type, fallbackType, validatedLocations);
			if (fallbackLocation.HasValue)
			{
				result.Add(fallbackLocation.Value);
			}

			return result;
		}
	}
}
