/*
 * Generic store for session statistics wrapped in VpnStatisticsModel, moving records through
 * states. InProgress records become Ready, a caller claims the oldest eligible Ready record by
 * giving it a new state, and MarkedForDeletion records are purged. Each read-modify-write runs
 * inside a single Query or Execute delegate. Subclasses supply only the collection name and T.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

using LiteDB;

using Calvelix.Persistence.Contracts.VpnSessionAnalytics;
using Calvelix.Persistence.LiteDb.Configurations;

namespace Calvelix.Persistence.LiteDb.Repositories.VpnSessionAnalytics;

public abstract class AnalyticsRepository<T> : RepositoryBase<VpnStatisticsModel<T>>
{
    static AnalyticsRepository()
    {
        // A static constructor runs once per closed generic type, so this runs once for
        // UserRatingStatistics and once for VpnSessionStatistics.
        AnalyticsPersistenceConfigurator.ConfigureVpnSessionStatisticsModels();
    }

    protected AnalyticsRepository(ILiteDatabase database, string collectionName) : base(database, collectionName)
    {
    }

    public async Task<VpnStatisticsModel<T>> GetReadyStatisticsWithUpdatedState(
        VpnStatisticsState newState,
        DateTime becameReadyBefore) =>
        await Query(collection =>
        {
            // Example with a cutoff of 10:10: a Ready record created at 09:00 that became ready at
            // 10:20 is skipped. One created at 10:00 that became ready at 10:05 is returned and
            // saved with newState.
            var value = collection.Query()
                .Where(s => s.State == VpnStatisticsState.Ready)
                .Where(x => x.BecameReadyOn <= becameReadyBefore)
                .OrderBy(x => x.CreatedOn)
                .FirstOrDefault();

            // When nothing matches, the result is null rather than a default record, and nothing
            // is written.
            if (value is null)
                return null;

            value.State = newState;
            collection.Update(value);
            return value;
        });

    public async Task<bool> SessionExists(string sessionId) => await Query(collection => collection.Exists(s => s.SessionId == sessionId));

    public async Task AddStatistics(VpnStatisticsModel<T> analyticsData) =>
        await Execute(collection =>
        {
            collection.Insert(analyticsData);
        });

    public async Task UpdateStatistics(string sessionId, Action<T> update) =>
        await Execute(collection =>
        {
            // An unknown session id is a silent no-op. The update delegate mutates Data in place,
            // and then the whole document is written back.
            var value = collection.FindOne(s => s.SessionId == sessionId);

            if (value is null)
                return;

            update(value.Data);
            collection.Update(value);
        });

    public async Task UpdateStatisticsState(string sessionId, VpnStatisticsState newState) =>
        await Execute(collection =>
        {
            var value = collection.FindOne(s => s.SessionId == sessionId);

            if (value is null)
                return;

            value.State = newState;
            collection.Update(value);
        });

    public async Task<int> GetReadySessionAnalyticsCount() =>
        await Query(collection =>
            collection.Query()
                .Where(s => s.State == VpnStatisticsState.Ready)
                .Count());

    public async Task<List<VpnStatisticsModel<T>>> GetAllSessionAnalytics() =>
        await Query(collection
            => collection.Query()
                .ToList());

    /// <summary>
    /// Only records already moved to MarkedForDeletion are removed, so records still being processed
    /// survive.
    /// </summary>
    public async Task DeleteStatisticsMarkedForDeletion()
    {
        await Execute(collection =>
        {
            collection.DeleteMany(s => s.State == VpnStatisticsState.MarkedForDeletion);
        });
    }

    public async Task UpdateInProgressStatisticsToReady(string currentSession, DateTime becameReadyAt)
    {
        await Execute(collection =>
        {
            // The matches are collected into a list before any update. Every match gets the same
            // BecameReadyOn, and the record for currentSession stays InProgress.
            var sessionsToUpdate = collection.Query()
                .Where(x => x.State == VpnStatisticsState.InProgress)
                .Where(x => x.SessionId != currentSession)
                .ToList();

            foreach (var session in sessionsToUpdate)
            {
                session.State = VpnStatisticsState.Ready;
                session.BecameReadyOn = becameReadyAt;
                collection.Update(session);
            }
        });
    }

    public async Task UpdateStatisticsStateToReady(string sessionId, DateTime becameReadyAt)
    {
        await Execute(collection =>
        {
            // The prior state is not checked, so a matching record in any state becomes Ready.
            var session = collection.FindOne(s => s.SessionId == sessionId);
            if (session is null)
                return;

            session.State = VpnStatisticsState.Ready;
            session.BecameReadyOn = becameReadyAt;
            collection.Update(session);
        });
    }
}
