/*
 * Declares an async manual update check and a lookup of the last update time, which is not
 * nullable.
 */
namespace Calvelix.Infrastructure.Antivirus.Managers.Interfaces
{
    public interface IAntivirusUpdateManager
    {
        Task ManualCheckForUpdates();
        Task<DateTime> GetLastUpdateDateTime();
    }
}
