/*
 * Storage contract for three kinds of analytics records: general data as AnalyticsDataDto, session
 * entries and user-rating entries. It offers add, read, delete and count operations, plus a raw
 * command entry point.
 */
using Calvelix.API.Analytics.Models;
using System;

namespace Calvelix.Infrastructure.Analytics
{
    public interface IAnalyticsDataStorage
    {
        AnalyticsDataDto[] GetAllAnalyticsData();
        SessionAnalytics GetOldestSessionAnalyticsEntry();
        UserRatingAnalytics GetOldestUserRatingAnalyticsEntry();
        void AddAnalyticsData(AnalyticsDataDto analyticsData);
        void AddSessionAnalytics(SessionAnalytics sessionAnalytics);
        /// <summary>
        /// operationOnError defaults to null, so callers may leave it out.
        /// </summary>
        void AddUserRatingAnalytics(UserRatingAnalytics userRatingAnalytics, Action operationOnError = null);
        /// <summary>
        /// Changes are applied through a callback that receives a VpnSessionAnalytics instance, not
        /// by passing a replacement object.
        /// </summary>
        void UpdateSessionAnalytics(string id, Action<VpnSessionAnalytics> action);
        void DeleteAllAnalyticsData();
        void DeleteSessionAnalytics(string id);
        void DeleteUserRatingAnalytics(string id);
        void DeleteOldestUserRating();
        int GetAnalyticsDataCount();
        int GetUserRatingAnalyticsCount();
        void ExecuteDbCommand(string command);
    }
}
