/*
 * Declares async, generic storage of per-session VPN statistics, where T is the payload type and
 * each entry carries a VpnStatisticsState. Sessions are addressed by string id; payloads change
 * through an Action<T> callback, states change singly or in bulk, and entries marked for deletion
 * are removed together.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Calvelix.Persistence.Contracts.VpnSessionAnalytics
{
    public interface IVpnStatisticsRepository<T>
    {
        /// <summary>
        /// The result is nullable, so callers must handle null; the DateTime bounds the readiness
        /// time.
        /// </summary>
        Task<VpnStatisticsModel<T>?> GetReadyStatisticsWithUpdatedState(VpnStatisticsState newState, DateTime becameReadyBefore);
        Task<bool> SessionExists(string sessionId);
        Task AddStatistics(VpnStatisticsModel<T> analyticsData);
        Task UpdateStatistics(string sessionId, Action<T> update);
        Task UpdateStatisticsState(string sessionId, VpnStatisticsState state);
        Task DeleteStatisticsMarkedForDeletion();
        Task<int> GetReadySessionAnalyticsCount();
        Task<List<VpnStatisticsModel<T>>> GetAllSessionAnalytics();
        Task UpdateInProgressStatisticsToReady(string currentSession, DateTime nowUtcTimestamp);
        Task UpdateStatisticsStateToReady(string sessionId, DateTime nowUtcTimestamp);
    }
}
