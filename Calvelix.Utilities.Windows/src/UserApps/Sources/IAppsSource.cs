/*
 * Contract for a source of user apps, offering both asynchronous and blocking retrieval.
 */
using Calvelix.Utilities.Windows.UserApps.Models;
using System.Threading.Tasks;

namespace Calvelix.Utilities.Windows.UserApps.Sources
{
    public interface IAppsSource
    {
        Task<UserApp[]> GetAppsAsync();
        UserApp[] GetApps();
    }
}
