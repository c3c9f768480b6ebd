/*
 * Gives each repository serialized access to one LiteDB collection. The concrete repository names
 * the collection, and every query, command and transaction runs while holding one lock shared by
 * all repositories. Failures are logged and rethrown, and a transaction is rolled back before its
 * exception leaves.
 */
using Calvelix.Utilities;
using LiteDB;
using NLog;

namespace Calvelix.Vpn.Infrastructure.Persistence.LiteDb.Repositories
{
    public abstract class RepositoryBase
    {
        protected RepositoryBase()
        {
        }

        /// <summary>
        /// Declared on the non-generic base so that every RepositoryBase&lt;T&gt; shares one lock
        /// instance. A static field on the generic class would give each T its own lock.
        /// </summary>
        protected static readonly AsyncLock GlobalLock = new AsyncLock();
    }

    public abstract class RepositoryBase<T> : RepositoryBase, IDisposable
    {
        private readonly string _collectionName;

        private readonly ILogger _logger = LogManager.GetCurrentClassLogger();

        private readonly ILiteDatabase _db;

        protected RepositoryBase(ILiteDatabase database, string collectionName)
        {
            _collectionName = collectionName;
            _db = database;
        }

        /// <summary>
        /// Disposes the database passed to the constructor, so any other holder of that same
        /// instance can no longer use it afterwards.
        /// </summary>
        public void Dispose()
        {
            _db.Dispose();
        }

        /// <summary>
        /// The delegate runs synchronously while the lock is held, and only getting the lock is
        /// awaited. Whatever the delegate returns, null included, is passed through unchanged.
        /// </summary>
        protected async Task<TResult> Query<TResult>(Func<ILiteCollection<T>, TResult> query)
        {
            using (await GlobalLock.LockAsync())
            {
                try
                {
                    return query(GetCollection<T>());
                }
                catch (Exception ex)
                {
                    _logger.Error(ex, "Failed to execute database query.");
                    throw;
                }
            }
        }

        protected async Task Execute(Action<ILiteCollection<T>> query)
        {
            using (await GlobalLock.LockAsync())
            {
                try
                {
                    query(GetCollection<T>());
                }
                catch (Exception ex)
                {
                    _logger.Error(ex, "Failed to execute database query.");
                    throw;
                }
            }
        }

        protected async Task ExecuteInTransaction(Action<ILiteCollection<T>> query)
        {
            using (await GlobalLock.LockAsync())
            {
                // The transaction starts inside the lock, so no other repository call can write
                // between BeginTrans and Commit or Rollback.
                _db.BeginTrans();
                try
                {
                    query(GetCollection<T>());
                    _db.Commit();
                }
                catch (Exception ex)
                {
                    _db.Rollback();
                    _logger.Error(ex, "Failed to execute database query.");
                    throw;
                }
            }
        }

        /// <summary>
        /// Every caller in this class passes T, so each repository works only on its own named
        /// collection.
        /// </summary>
        private ILiteCollection<TEntity> GetCollection<TEntity>()
        {
            return _db.GetCollection<TEntity>(_collectionName);
        }
    }
}
