/*
 * Startup flag whose getter returns bool?, so an unset value reads as null; the setter takes a
 * plain bool.
 */
using System.Threading.Tasks;

namespace TelleRen.Persistence.Contracts.ScheduledScans;

public interface IScheduledScansSettingsRepository
{
  Task<bool?> GetShouldEnableScheduledScansOnStartup();

  Task SetShouldEnableScheduledScansOnStartup( bool shouldEnable );
}
