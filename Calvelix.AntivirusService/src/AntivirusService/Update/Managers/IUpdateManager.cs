/*
 * Starts an update or returns the running one; the Force variant returns synchronously, and both
 * default to an update started by the system.
 */
using System.Threading.Tasks;

using Calvelix.AntivirusLibrary.Update;

namespace Calvelix.AntivirusService.Update.Managers
{
    public interface IUpdateManager
    {
        bool IsUpdating();

        Task<UpdateTask> StartOrGetCurrentUpdate(bool updateBySystem = true);

        UpdateTask StartOrGetCurrentUpdateForce(bool updateBySystem = true);
    }
}
