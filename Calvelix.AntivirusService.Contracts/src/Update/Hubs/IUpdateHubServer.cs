/*
 * Update contract; the last update date is nullable, so callers must handle null.
 */
namespace Calvelix.AntivirusService.Contracts.Update.Hubs;

public interface IUpdateHubServer {
    Task<DateTime?> GetLastUpdateDate();
    Task Update();
    Task SystemUpdate();
    Task<bool> IsUpdating();
}
