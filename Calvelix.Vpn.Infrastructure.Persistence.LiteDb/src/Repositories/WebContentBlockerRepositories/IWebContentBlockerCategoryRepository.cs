/*
 * Asynchronous contract for reading, updating and clearing the stored web content blocker
 * categories as a list, with its own Dispose method rather than IDisposable.
 */
using Calvelix.Vpn.Infrastructure.Persistence.Contracts.WebContentBlocker;

namespace Calvelix.Vpn.Infrastructure.Persistence.LiteDb.Repositories.WebContentBlockerRepositories;

public interface IWebContentBlockerCategoryRepository
{
    Task<List<WebContentBlockerCategory>> GetWebContentBlockerCategories();
    Task UpdateWebContentBlockerCategories(List<WebContentBlockerCategory> categories);
    Task CleanWebContentBlockerCategories();
    void Dispose();
}
