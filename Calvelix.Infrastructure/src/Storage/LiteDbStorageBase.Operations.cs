using System;
using System.Collections.Generic;
using System.IO;
using Calvelix.Utilities.Windows.Analytics;

namespace Calvelix.Infrastructure.Storage
{
    /// <summary>
    /// The single attempts behind the retry-once helpers: a failed attempt is logged and reported,
    /// operationOnError runs, and false tells the caller to try once more.
    /// </summary>
    public abstract partial class LiteDbStorageBase
    {
        private readonly IAnalyticsLogger _storageAnalyticsLogger;

        protected LiteDbStorageBase(string dbFileFullName, IAnalyticsLogger analyticsLogger)
            : this(dbFileFullName)
        {
            _storageAnalyticsLogger = analyticsLogger;
        }

        /// <summary>
        /// On failure the database file is deleted, so that the next attempt starts from a new
        /// file rather than failing again on a damaged one.
        /// </summary>
        private bool TryExecuteDbOperation(Action operation, Action operationOnError, Dictionary<string, string> databaseInfo)
        {
            try
            {
                ExecuteAction(operation);
                return true;
            }
            catch (Exception e)
            {
                Logger.Error(e, $"Database operation failed on {_dbFileFullName}");
                _storageAnalyticsLogger?.Error(e, databaseInfo ?? new Dictionary<string, string>());
                DeleteDatabaseFile();
                ExecuteAction(operationOnError);
                return false;
            }
        }

        private bool SafeExecute(Action action, Action operationOnError)
        {
            try
            {
                ExecuteAction(action);
                return true;
            }
            catch (Exception e)
            {
                Logger.Error(e, $"Database operation failed on {_dbFileFullName}");
                _storageAnalyticsLogger?.Error(e);
                ExecuteAction(operationOnError);
                return false;
            }
        }

        private void DeleteDatabaseFile()
        {
            try
            {
                if (File.Exists(_dbFileFullName))
                {
                    File.Delete(_dbFileFullName);
                }
            }
            catch (Exception e) when (e is IOException or UnauthorizedAccessException)
            {
                Logger.Warn(e, $"Could not delete database file {_dbFileFullName} in {_directory}");
            }
        }
    }
}
