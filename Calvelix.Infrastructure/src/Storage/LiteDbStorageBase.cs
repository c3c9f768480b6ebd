/*
 * Base for LiteDB-backed storage that keeps the database file path and its directory, and offers
 * wrappers that run a database action with one retry. If the first attempt reports failure, the
 * action runs a second time, and the error callback is passed only to the first attempt.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using LiteDB;
using NLog;


namespace Calvelix.Infrastructure.Storage
{
    public abstract partial class LiteDbStorageBase
    {
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

        private readonly string _dbFileFullName;
        private readonly string _directory;

        protected LiteDbStorageBase(string dbFileFullName)
        {
            _dbFileFullName = dbFileFullName;
            // For example, C:\data\app.db gives C:\data.
            _directory = Path.GetDirectoryName(dbFileFullName);
        }

        /// <summary>
        /// Runs the same try-then-retry sequence on the thread pool, so the returned task completes
        /// only after the retry when the first attempt fails.
        /// </summary>
        protected Task SafelyExecuteDbOperationAsync(Action operation, Action operationOnError = null, Dictionary<string, string> databaseInfo = null)
        {
            return Task.Run(() =>
            {
                if (!TryExecuteDbOperation(operation, operationOnError, databaseInfo))
                {
                    TryExecuteDbOperation(operation, null, databaseInfo);
                }
            });
        }

        protected void SafelyExecuteDbOperation(Action action, Action operationOnError = null)
        {
            if (!TryExecuteDbOperation(action, operationOnError, null))
            {
                TryExecuteDbOperation(action, null, null);
            }
        }

        /// <summary>
        /// Same retry shape, but it goes through SafeExecute instead of TryExecuteDbOperation.
        /// </summary>
        protected void SafelyExecuteDbOperationWithoutFileDelete(Action action, Action operationOnError = null)
        {
            if (!SafeExecute(action, operationOnError))
            {
                SafeExecute(action, null);
            }
        }

        /// <summary>
        /// A null action is a no-op.
        /// </summary>
        private void ExecuteAction(Action action)
        {
            action?.Invoke();
        }
    }
}
