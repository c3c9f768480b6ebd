/*
 * Turns real-time protection on, off, or off without saving the change, or snoozes it for an
 * optional time.
 */
using System;
using System.Threading.Tasks;

namespace Calvelix.AntivirusService.RealtimeProtection.Controllers
{
    public interface IRealtimeProtectionController
    {
        Task TurnOn();

        Task TurnOff();

        Task TurnOffWithoutPersisting();

        Task Snooze(TimeSpan? snoozeTime);
    }
}
