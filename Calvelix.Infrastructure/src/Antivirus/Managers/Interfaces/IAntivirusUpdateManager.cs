/*
 * Contract for starting an update check on demand and reading the last update time, which is a
 * nullable DateTime and so may have no value.
 */
using System;
using System.Threading.Tasks;

namespace Calvelix.Infrastructure.Antivirus.Managers.Interfaces;

public interface IAntivirusUpdateManager
{
    Task ManualCheckForUpdates();
    Task<DateTime?> GetLastUpdateDateTime();
}
