/*
 * Async contract that stores when the pause-on-disconnect item was last shown and whether it has
 * been shown.
 */
namespace Calvelix.Domain.Settings.Interfaces;

public interface IPauseVpnSettings
{
    Task<DateTime> GetPauseOnDisconnectShowDate();
    Task SavePauseOnDisconnectShowDate(DateTime latestPauseOnDisconnectShownDate);
    Task SaveIsPauseOnDisconnectShown(bool isPauseOnDisconnectShown);
    Task<bool> GetIsPauseOnDisconnectShown();
}
