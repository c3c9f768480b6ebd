/*
 * Declares async calls to start a pause for a given duration, disable it, or cancel it.
 */
using System;
using System.Threading.Tasks;

namespace Calvelix.Domain.VPN
{
    public interface IPauseVpnClient
    {
        // тут програма ставить на паузу
        Task EnablePauseAsync(TimeSpan duration);

        Task DisablePauseAsync();

        Task CancelPauseAsync(bool forcePause = false);
    }
}
