/*
 * Answers two questions about earlier antivirus use from stored user settings: whether a first
 * scan was completed and whether any scans are scheduled. Each call loads the settings again.
 */
using System.Threading.Tasks;
using Calvelix.Domain.Settings;

namespace Calvelix.Infrastructure.Antivirus.Setup.Legacy
{
	public class LegacyAntivirusService : ILegacyAntivirusService
	{
		private readonly IUserSettingsStorage _storage;

		public LegacyAntivirusService(IUserSettingsStorage storage)
		{
			_storage = storage;
		}

		public async Task<bool> WasUsingAntivirusBefore()
		{
			var settings = await _storage.GetUserSettings();
			return settings.IsFirstScanDone;
		}

		public async Task<bool> RequiresToRescheduleScans()
		{
			var settings = await _storage.GetUserSettings();
			return settings.ScheduledScans.Count > 0;
		}
	}
}
