/*
 * Keeps the full set of web content blocker categories, and an update replaces the whole set
 * rather than merging into it.
 */
using Calvelix.Vpn.Infrastructure.Persistence.Contracts.WebContentBlocker;
using LiteDB;

namespace Calvelix.Vpn.Infrastructure.Persistence.LiteDb.Repositories.WebContentBlockerRepositories;

public class WebContentBlockerCategoryRepository :
    RepositoryBase<WebContentBlockerCategory>,
    IWebContentBlockerCategoryRepository
{
    private const string CollectionName = "WebContentBlockerCategoryCollection";

    public WebContentBlockerCategoryRepository(ILiteDatabase database)
        : base(database, CollectionName)
    {
    }

    public async Task<List<WebContentBlockerCategory>> GetWebContentBlockerCategories()
    {
        return await Query(c => c.Query().ToList());
    }

    public async Task UpdateWebContentBlockerCategories(List<WebContentBlockerCategory> categories)
    {
        await ExecuteInTransaction(c =>
        {
            c.DeleteAll();
            // Rows are written in batches of 5000, so 12,000 categories go in as 5,000, 5,000 and
            // 2,000. Because DeleteAll runs first in the same callback, an empty list leaves the
            // collection empty.
            c.InsertBulk(categories, 5000);
        });
    }

    public async Task CleanWebContentBlockerCategories()
    {
        await Execute(c => c.DeleteAll());
    }
}
