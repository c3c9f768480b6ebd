using TelleRen.Core.Contracts.Update;

namespace Calvelix.AntivirusService.Features.Update.Managers;

/// <summary>
/// Contract of UpdateManager, as its callers use it: runs at most one definition update at a time.
/// </summary>
public interface IUpdateManager
{
    Task<bool> IsUpdating();
    IUpdateJob GetCurrentUpdate();
    Task<IUpdateJob> StartOrGetCurrentUpdate(bool updateBySystem = true);
    Task<IUpdateJob> StartOrGetCurrentUpdateForce(bool updateBySystem = true);
}
