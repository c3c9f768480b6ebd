/*
 * Thin wrapper over the update client that starts a manual update and reads the last update time,
 * turning failed results into a log entry or a default value.
 */
using FluentResults;

using NLog;

using Calvelix.Infrastructure.Antivirus.Clients;
using Calvelix.Infrastructure.Antivirus.Managers.Interfaces;
using Calvelix.Utilities;

namespace Calvelix.Infrastructure.Antivirus.Managers
{
    public class AntivirusUpdateManager : IAntivirusUpdateManager
    {
        private static readonly ILogger _logger = LogManager.GetCurrentClassLogger();

        private readonly IUpdateClient _updateClient;

        public AntivirusUpdateManager(IUpdateClient updateClient)
        {
            _updateClient = updateClient;
        }

        public async Task ManualCheckForUpdates()
        {
            var operationResult = await _updateClient.ManualUpdate();
            // Only the first error's message is logged, and an empty error list logs an empty
            // message.
            operationResult.OnFailure(errors => _logger.Error($"Failed to manually start update {errors.FirstOrDefault()?.Message}"));
        }

        public async Task<DateTime?> GetLastUpdateDateTime()
        {
            var updateDate = await _updateClient.GetLastUpdateDate();
            // A failed result yields the default value instead of an error.
            return updateDate.ValueOrDefault;
        }
    }
}
