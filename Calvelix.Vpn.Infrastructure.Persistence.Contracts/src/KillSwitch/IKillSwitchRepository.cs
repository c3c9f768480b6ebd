/*
 * Kill switch settings store; updates take a function that maps the current settings to new ones,
 * not a finished value.
 */
namespace Calvelix.Vpn.Infrastructure.Persistence.Contracts.KillSwitch;

public interface IKillSwitchRepository
{
    Task<bool> IsEmpty();
    Task<KillSwitchSettings> GetKillSwitchSettings();
    Task UpdateKillSwitchSettings(Func<KillSwitchSettings, KillSwitchSettings> update);
}
