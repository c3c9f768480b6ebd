/*
 * Extension methods convert trusted apps between the UI contract model and the persistence model,
 * copying Id, AppPath, IconPath and Name in each direction. Both directions copy the same four
 * fields, so a field added to one model must be mapped in both methods to survive a round trip.
 */
using Calvelix.AntivirusService.Contracts.TrustedApps.Models;
using WebcamProtectionServicePersistenceContracts = TelleRen.Persistence.Contracts.WebcamProtection;

namespace Calvelix.AntivirusService.Features.WebcamProtection.Mappers
{
	public static class WebcamProtectionModelMapper
	{
		public static TrustedApp ToExternal(this WebcamProtectionServicePersistenceContracts.TrustedApp trustedApp) => new()
		{
			Id = trustedApp.Id,
			AppPath = trustedApp.AppPath,
			IconPath = trustedApp.IconPath,
			Name = trustedApp.Name,
		};

		public static WebcamProtectionServicePersistenceContracts.TrustedApp ToPersistence(this TrustedApp trustedApp) => new()
		{
			Id = trustedApp.Id,
			AppPath = trustedApp.AppPath,
			IconPath = trustedApp.IconPath,
			Name = trustedApp.Name,
		};
	}
}
