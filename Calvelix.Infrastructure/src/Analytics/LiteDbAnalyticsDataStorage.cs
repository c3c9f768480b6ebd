/*
 * Stores analytics records, session analytics and user-rating analytics in three named collections
 * of one LiteDB file opened in the constructor. Each call fetches its collection fresh from the
 * shared _db handle through a private getter, and most calls run their work through
 * SafelyExecuteDbOperation from the base class, sometimes passing a callback that logs a failure
 * event. Reads start from a default (an empty array or null) that the delegate overwrites, so the
 * default is returned whenever the delegate does not assign. Session inserts cap the collection by
 * deleting the oldest entry first, and session updates are serialized with a lock.
 */
using System;
using System.Linq;
using LiteDB;
using Calvelix.API.Analytics.Models;
using Calvelix.Domain.Analytics.Sessions;
using Calvelix.Infrastructure.Storage;
using Calvelix.Utilities.Windows.Analytics;

namespace Calvelix.Infrastructure.Analytics;

public class LiteDbAnalyticsDataStorage : LiteDbStorageBase, IAnalyticsDataStorage
{
    private readonly IAnalyticsLogger _analyticsLogger;
    private readonly SessionAnalyticsOptions _sessionAnalyticsOptions;
    private LiteDatabase _db;

    /// <summary>
    /// Runs once for the type: Id becomes the auto-incremented document key (the true flag), and
    /// Data is stored under the field name "Data".
    /// </summary>
    static LiteDbAnalyticsDataStorage()
    {
        BsonMapper.Global.Entity<AnalyticsDataDto>()
            .Id(dto => dto.Id, true)
            .Field(dto => dto.Data, "Data");
    }

    /// <summary>
    /// Guards UpdateSessionAnalytics so that the find, modify and update steps of two concurrent
    /// callers do not interleave.
    /// </summary>
    private readonly object _lock = new();

    public LiteDbAnalyticsDataStorage(
        string dbFileFullName,
        IAnalyticsLogger analyticsLogger,
        SessionAnalyticsOptions sessionAnalyticsOptions)
        : base(dbFileFullName, analyticsLogger)
    {
        _analyticsLogger = analyticsLogger;
        _sessionAnalyticsOptions = sessionAnalyticsOptions;
        // The database handle is assigned inside the wrapped operation; upgrade=true lets LiteDB
        // open a data file written in an older file format.
        SafelyExecuteDbOperation(
            () => _db = new LiteDatabase($"Filename={dbFileFullName};upgrade=true;Password=DB_PASSWORD_PLACEHOLDER"));
    }

    public AnalyticsDataDto[] GetAllAnalyticsData()
    {
        var result = Array.Empty<AnalyticsDataDto>();
        SafelyExecuteDbOperation(() => { result = GetAnalyticsDataCollection().FindAll().ToArray(); });
        return result;
    }

    public SessionAnalytics GetOldestSessionAnalyticsEntry()
    {
        SessionAnalytics entry = null;
        // Sorting by CreatedOn ascending and taking the first entry gives the oldest one, or null
        // when the collection is empty.
        SafelyExecuteDbOperation(() => entry = GetSessionAnalyticsCollection().Query().OrderBy(x => x.CreatedOn)
            .FirstOrDefault());
        return entry;
    }

    public UserRatingAnalytics GetOldestUserRatingAnalyticsEntry()
    {
        UserRatingAnalytics entry = null;
        SafelyExecuteDbOperation(() => entry = GetUserRatingAnalyticsCollection().Query().OrderBy(x => x.CreatedOn)
            .FirstOrDefault());
        return entry;
    }

    public void AddAnalyticsData(AnalyticsDataDto analyticsData)
    {
        SafelyExecuteDbOperation(() => GetAnalyticsDataCollection().Insert(analyticsData));
    }

    public void AddSessionAnalytics(SessionAnalytics sessionAnalytics)
    {
        // The count is taken before the insert, so both the warning and the cap check compare
        // against the size without the new entry.
        var analyticsCount = GetSessionAnalyticsCollection().Count(); //Will be used for logging
        LogMoreThan30SessionObjects(analyticsCount);

        // Example: with MaxStoredSessions 10 and 10 stored, the oldest is deleted and the new one
        // inserted, leaving 10. Only one entry is removed per call, so with 12 stored the count
        // stays at 12.
        if (analyticsCount >= _sessionAnalyticsOptions.MaxStoredSessions)
        {
            // When MaxStoredSessions is at least 1, this branch is only reached with a non-empty
            // collection, so First finds an entry.
            var oldestSessionAnalytics = GetSessionAnalyticsCollection().Query().OrderBy(x => x.CreatedOn).First();
            DeleteSessionAnalytics(oldestSessionAnalytics.Id);
        }

        SafelyExecuteDbOperation(() => GetSessionAnalyticsCollection().Insert(sessionAnalytics),
            LogFailedToAddSessionObject);
    }

    /// <summary>
    /// operationOnError is passed to the base operation wrapper, which lets the caller react to a
    /// failed insert.
    /// </summary>
    public void AddUserRatingAnalytics(UserRatingAnalytics userRatingAnalytics, Action operationOnError = null)
    {
        SafelyExecuteDbOperation(() => GetUserRatingAnalyticsCollection().Insert(userRatingAnalytics),
            operationOnError);
    }


    public void UpdateSessionAnalytics(string id, Action<VpnSessionAnalytics> action)
    {
        lock (_lock)
        {
            SafelyExecuteDbOperation(() =>
                {
                    var collection = GetSessionAnalyticsCollection();

                    // The pattern test covers both a missing id (null) and a stored entry that is
                    // another SessionAnalytics type; either makes the call a silent no-op.
                    if (collection.FindById(id) is not VpnSessionAnalytics analytics)
                    {
                        return;
                    }

                    action(analytics);
                    // The action only changes the loaded object in memory, so Update is needed to
                    // write the change back to the file.
                    collection.Update(analytics);
                },
                () => _analyticsLogger.Event("Vpn_Session_FailedToUpdateSessionObject"));
        }
    }

    public void DeleteAllAnalyticsData()
    {
        SafelyExecuteDbOperation(() => GetAnalyticsDataCollection().DeleteAll());
    }

    public void DeleteSessionAnalytics(string id)
    {
        SafelyExecuteDbOperation(() => GetSessionAnalyticsCollection().Delete(id));
    }

    public void DeleteUserRatingAnalytics(string id)
    {
        SafelyExecuteDbOperation(() => GetUserRatingAnalyticsCollection().Delete(id));
    }


    public void DeleteOldestUserRating()
    {
        var entry = GetOldestUserRatingAnalyticsEntry();

        // When there are no ratings, the oldest lookup returns null and nothing is deleted.
        if (entry != null)
        {
            DeleteUserRatingAnalytics(entry.Id);
        }
    }

    public int GetAnalyticsDataCount()
    {
        return GetAnalyticsDataCollection().Count();
    }

    public int GetUserRatingAnalyticsCount()
    {
        return GetUserRatingAnalyticsCollection().Count();
    }

    /// <summary>
    /// Runs a raw LiteDB SQL command against the open database; any value a caller embeds in the
    /// command text has to be escaped by that caller.
    /// </summary>
    public void ExecuteDbCommand(string command)
    {
        _db.Execute(command);
    }

    private ILiteCollection<AnalyticsDataDto> GetAnalyticsDataCollection()
    {
        return _db.GetCollection<AnalyticsDataDto>("AnalyticsData");
    }

    private ILiteCollection<SessionAnalytics> GetSessionAnalyticsCollection()
    {
        return _db.GetCollection<SessionAnalytics>("SessionAnalytics");
    }

    private ILiteCollection<UserRatingAnalytics> GetUserRatingAnalyticsCollection()
    {
        return _db.GetCollection<UserRatingAnalytics>("UserRatingAnalytics");
    }

    private void LogMoreThan30SessionObjects(int analyticsCount)
    {
        // The warning fires only when the count strictly exceeds ManySessionsWarningThreshold,
        // counted before the new entry is added.
        if (analyticsCount > _sessionAnalyticsOptions.ManySessionsWarningThreshold)
        {
            _analyticsLogger.Event("Vpn_Session_MoreThan30SessionObjects");
        }
    }

    private void LogFailedToAddSessionObject()
    {
        _analyticsLogger.Event("Vpn_Session_FailedToAddSessionObject");
    }
}
