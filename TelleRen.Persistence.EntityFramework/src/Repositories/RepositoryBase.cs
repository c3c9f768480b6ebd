/*
 * Gives repositories a base that opens a new AntivirusContext for each operation and disposes it
 * when that operation ends. Every method first takes one static lock shared by all repositories,
 * so database work done through these methods runs one operation at a time. Reads get no-tracking
 * sets. Writes either run a delegate and then save the tracked changes, or send bulk updates
 * straight to the database.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Query;
using TelleRen.Persistence.Contracts.Options;
using TelleRen.Persistence.EntityFramework.Contexts;
using Calvelix.Utilities;
using System.Linq.Expressions;
using System.Threading.Tasks;

namespace TelleRen.Persistence.EntityFramework.Repositories;

public abstract class RepositoryBase<TEntity>(PersistenceOptions options) : RepositoryBase where TEntity : class, new()
{
    private readonly PersistenceOptions _options = options;

    /// <summary>
    /// The delegate must fully materialize its results inside the task it returns, because the
    /// context is disposed as soon as that task completes. Entities it returns are not tracked.
    /// </summary>
    protected async Task<T> QueryAsync<T>(Func<IQueryable<TEntity>, Task<T>> query)
    {
        using var _ = await GlobalLock.LockAsync();

        await using var context = CreateContext();
        return await query(context.GetDbSet<TEntity>().AsNoTracking());
    }

    /// <summary>
    /// Both sets come from the same context, so the delegate can join them in a single database
    /// query.
    /// </summary>
    protected async Task<T> QueryAsync<TJoin, T>(Func<IQueryable<TEntity>, IQueryable<TJoin>, Task<T>> query)
        where TJoin : class
    {
        using var _ = await GlobalLock.LockAsync();

        await using var context = CreateContext();
        return await query(context.GetDbSet<TEntity>().AsNoTracking(), context.GetDbSet<TJoin>().AsNoTracking());
    }

    protected async Task Execute(Func<DbSet<TEntity>, Task> execute)
    {
        using var _ = await GlobalLock.LockAsync();

        await using var context = CreateContext();
        await execute(context.GetDbSet<TEntity>());
        // This saves whatever the delegate added or removed on the tracked set. Bulk calls such as
        // ExecuteDeleteAsync have already run in the database and leave nothing more to save.
        await context.SaveChangesAsync();
    }

    protected async Task<TResult> Execute<TResult>(Func<DbSet<TEntity>, Task<TResult>> execute)
    {
        using var _ = await GlobalLock.LockAsync();

        await using var context = CreateContext();
        var result = await execute(context.GetDbSet<TEntity>());
        await context.SaveChangesAsync();
        return result;
    }

    protected async Task UpdateOrAdd(Expression<Func<TEntity, bool>> filterEntities, Action<UpdateSettersBuilder<TEntity>> setProperty, Func<TEntity> createEntityToAdd)
    {
        using var _ = await GlobalLock.LockAsync();

        await using var context = CreateContext();
        // ExecuteUpdateAsync writes directly to the database without tracking and returns the
        // number of matched rows. Only when no row matches is the new entity created and saved.
        // The lock keeps other repository calls from running between the two steps.
        var rowsChanged = await context.GetDbSet<TEntity>().Where(filterEntities).ExecuteUpdateAsync(setProperty);

        if (rowsChanged <= 0)
        {
            var entity = createEntityToAdd();
            await context.AddAsync(entity);
            await context.SaveChangesAsync();
        }
    }

    protected async Task UpdateProperty(Action<UpdateSettersBuilder<TEntity>> setProperty)
    {
        using var _ = await GlobalLock.LockAsync();

        await using var context = CreateContext();
        // With no filter, the setters apply to every row of the table.
        await context.GetDbSet<TEntity>().ExecuteUpdateAsync(setProperty);
    }

    protected async Task UpdateProperty(Expression<Func<TEntity, bool>> filterEntities, Action<UpdateSettersBuilder<TEntity>> setProperty)
    {
        using var _ = await GlobalLock.LockAsync();

        await using var context = CreateContext();
        await context.GetDbSet<TEntity>().Where(filterEntities).ExecuteUpdateAsync(setProperty);
    }

    private AntivirusContext CreateContext()
        => new(_options);
}

/// <summary>
/// Being non-generic, this class holds GlobalLock as one static instance shared by repositories of
/// every entity type.
/// </summary>
public class RepositoryBase
{
    protected static readonly AsyncLock GlobalLock = new();
}
