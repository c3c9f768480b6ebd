/*
 * Base class for LiteDB repositories that work on one named collection. Subclasses pass delegates
 * to Query or Execute. These run the delegate synchronously against the collection while holding
 * this instance's AsyncLock, then log any exception and rethrow it. Dispose disposes the injected
 * database itself, not just this repository's use of it.
 */
using System;
using System.Threading.Tasks;

using LiteDB;

using NLog;

using Calvelix.Utilities;

namespace Calvelix.Persistence.LiteDb.Repositories;

public abstract class RepositoryBase<T> : IDisposable
{
    private readonly string _collectionName;
    private readonly ILiteDatabase _db;
    private readonly ILogger _logger = LogManager.GetCurrentClassLogger();
    /// <summary>
    /// The lock belongs to this instance, so repositories that share one database do not hold each
    /// other's lock.
    /// </summary>
    private readonly AsyncLock _lock = new();

    protected RepositoryBase(ILiteDatabase database, string collectionName)
    {
        _collectionName = collectionName;
        _db = database;
    }

    public void Dispose()
    {
        try
        {
            _db.Dispose();
        }
        catch (Exception e)
        {
            // The exception is logged and not rethrown, so a failed database dispose does not
            // escape Dispose.
            _logger.Error(e, "Failed to dispose DB");
        }
    }

    /// <summary>
    /// The delegate finishes before the lock scope is left, so any lazy query must be materialized
    /// inside it, as subclasses do with ToList, ToArray or Count. The bare throw keeps the original
    /// stack trace.
    /// </summary>
    protected async Task<TResult> Query<TResult>(Func<ILiteCollection<T>, TResult> query)
    {
        try
        {
            using (await _lock.LockAsync())
            {
                return query(GetCollection<T>());
            }
        }
        catch (Exception e)
        {
            _logger.Error(e, "Failed to execute database query.");
            throw;
        }
    }

    protected async Task Execute(Action<ILiteCollection<T>> query)
    {
        try
        {
            using (await _lock.LockAsync())
            {
                query(GetCollection<T>());
            }
        }
        catch (Exception e)
        {
            _logger.Error(e, "Failed to execute database query.");
            throw;
        }
    }

    private ILiteCollection<TEntity> GetCollection<TEntity>()
    {
        return _db.GetCollection<TEntity>(_collectionName);
    }
}
