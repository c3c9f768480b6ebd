/*
 * Server calls named Enable, Disable, Launch, Renew and Update, each returning a task.
 */
using System.Threading.Tasks;

namespace Calvelix.AntivirusService.Contracts.Hubs
{
    public interface IWscHubServer
    {
        Task Enable();
        Task Disable();
        Task Launch();
        Task Renew();
        Task Update();
    }
}
