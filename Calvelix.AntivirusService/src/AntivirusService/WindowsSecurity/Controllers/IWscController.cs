/*
 * Declares three asynchronous commands: turn on, turn off, and snooze.
 */
using System.Threading.Tasks;

namespace Calvelix.AntivirusService.WindowsSecurity.Controllers
{
    public interface IWscController
    {
        Task TurnOn();
        Task TurnOff();
        Task Snooze();
    }
}
