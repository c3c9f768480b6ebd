/*
 * Serves trusted-app list operations to clients by delegating storage to the persistence
 * repository and converting models with the mapper's ToExternal and ToPersistence extensions.
 * After each add or remove it publishes a TrustedAppsChanged event that holds the delta, added
 * apps first and removed apps second, so other listeners can update without reloading the list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Calvelix.AntivirusService.Contracts.TrustedApps.Hubs;
using Calvelix.AntivirusService.Contracts.TrustedApps.Models;
using Calvelix.AntivirusService.Features.Quarantine.Events;
using Calvelix.AntivirusService.Features.WebcamProtection.Mappers;
using Calvelix.Messaging;
using WebcamProtectionUiModels = Calvelix.AntivirusService.Contracts.TrustedApps.Models;
using WebcamProtectionServicePersistenceContracts = TelleRen.Persistence.Contracts.WebcamProtection;

namespace Calvelix.AntivirusService.Features.WebcamProtection.Hubs
{
	public class TrustedAppHub : ITrustedAppHubServer
	{
		private readonly IEventAggregator _eventAggregator;
		private readonly WebcamProtectionServicePersistenceContracts.ITrustedAppRepository _trustedAppRepository;

		public TrustedAppHub(IEventAggregator eventAggregator, WebcamProtectionServicePersistenceContracts.ITrustedAppRepository trustedAppRepository)
		{
			_eventAggregator = eventAggregator;
			_trustedAppRepository = trustedAppRepository;
		}

		public async Task<List<TrustedApp>> GetTrustedApps()
		{
			var trustedApps = await _trustedAppRepository.GetTrustedApps();
			return trustedApps.Select(a => a.ToExternal()).ToList();
		}

		public Task<long> GetTrustedAppCount()
		{
			return _trustedAppRepository.GetTrustedAppCount();
		}

		/// <summary>
		/// The event lists the caller's apps mapped to persistence and back, not anything the
		/// repository returns. It is published even when the input array is empty.
		/// </summary>
		public async Task AddTrustedApps(TrustedApp[] trustedApps)
		{
			var trustedAppsToAdd = trustedApps.Select(a => a.ToPersistence()).ToArray();
			await _trustedAppRepository.AddTrustedApps(trustedAppsToAdd);

			var added = trustedAppsToAdd.Select(a => a.ToExternal()).ToArray();
			var trustedAppsChanged = new TrustedAppsChanged(added, Array.Empty<WebcamProtectionUiModels.TrustedApp>());
			await _eventAggregator.PublishAsync(trustedAppsChanged);
		}

		public async Task RemoveTrustedApps(int[] trustedAppIds)
		{
			var removed = await _trustedAppRepository.RemoveTrustedApps(trustedAppIds);
			// An event is raised only when the repository reports at least one removed app, so ids
			// that matched nothing produce no notification.
			if (!removed.Any())
				return;

			var removedExternalTrustedApps = removed.Select(a => a.ToExternal()).ToArray();
			var trustedAppsChanged = new TrustedAppsChanged(Array.Empty<WebcamProtectionUiModels.TrustedApp>(), removedExternalTrustedApps);
			await _eventAggregator.PublishAsync(trustedAppsChanged);
		}
	}
}
