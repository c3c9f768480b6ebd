/*
 * Copies the kill switch flags from the legacy settings repository into the dedicated kill switch
 * repository, but only while that repository is still empty. Both steps catch and log their own
 * exceptions, so failures are logged rather than thrown to the migration runner.
 */
using NLog;
using Calvelix.Vpn.Infrastructure.Persistence.Contracts.KillSwitch;
using System;
using Calvelix.Vpn.Infrastructure.Persistence.Contracts.Legacy;
using Calvelix.Vpn.Infrastructure.Persistence.Contracts.Migrations;
using System.Threading.Tasks;
using KillSwitchSettings = Calvelix.Vpn.Infrastructure.Persistence.Contracts.KillSwitch.KillSwitchSettings;

namespace Calvelix.Service.Persistence.Migrations;
    
public class KillSwitchMigration : IMigration
{
    private static readonly Logger _logger = LogManager.GetCurrentClassLogger();
    
    private readonly IKillSwitchRepository _killSwitchRepository;
    private readonly ISettingsRepository _settingsRepository;

    public KillSwitchMigration(
        IKillSwitchRepository killSwitchRepository,
        ISettingsRepository settingsRepository)
    {
        _killSwitchRepository = killSwitchRepository;
        _settingsRepository = settingsRepository;
    }

    public async Task<bool> CanMigrate()
    {
        try
        {
            // Emptiness marks that the copy has not yet happened, so once settings exist the
            // migration is skipped. A failed check also skips it.
            return await _killSwitchRepository.IsEmpty();
        }
        catch (Exception)
        {
            // The exception object is not passed to the logger, so only this message is recorded.
            _logger.Error("Failed to check if KillSwitchSettings collection is empty.");
            return false;
        }
    }

    public async Task Migrate()
    {
        try
        {
            var killSwitchSettings = await _settingsRepository.GetKillSwitchSettings();
            var newKillSwitchSettings = new KillSwitchSettings
            {
                IsKillSwitchEnabled = killSwitchSettings.IsKillSwitchEnabled,
                IsStrictKillSwitchEnabled = killSwitchSettings.IsStrictKillSwitchEnabled
            };
            // The update callback ignores the current value and replaces it wholesale with the two
            // copied flags.
            await _killSwitchRepository.UpdateKillSwitchSettings(_ => newKillSwitchSettings);
        }
        catch (Exception)
        {
            _logger.Error("Failed to migrate data from ServiceSettings collection to KillSwitchSettings collection.");
        }
    }
}
