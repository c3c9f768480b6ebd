/*
 * Async startup flag; the getter returns bool?, so callers must handle a null unset value, while
 * the setter takes a plain bool.
 */
using System.Threading.Tasks;

namespace TelleRen.Persistence.Contracts.NetProtection
{
  public interface INetProtectionSettingsRepository
  {
    Task<bool?> GetShouldStartNetProtectionOnStartup();
    Task SetShouldStartNetProtectionOnStartup( bool shouldStart );
  }
}
