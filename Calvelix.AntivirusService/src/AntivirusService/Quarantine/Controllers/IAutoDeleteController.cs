/*
 * Starts or stops automatic quarantine deletion and reports whether it is on.
 */
using System.Threading.Tasks;

namespace Calvelix.AntivirusService.Quarantine.Controllers
{
    public interface IAutoDeleteController
    {
        Task<bool> IsOn();

        Task Start();

        Task Stop();
    }
}
