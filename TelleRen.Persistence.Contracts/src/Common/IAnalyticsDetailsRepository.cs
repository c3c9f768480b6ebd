/*
 * Async store contract for the analytics record; the send-date getter returns a non-nullable
 * DateTime, although the record's field is nullable.
 */
using System;
using System.Threading.Tasks;

namespace TelleRen.Persistence.Contracts.Common;

public interface IAnalyticsDetailsRepository
{
    Task<AnalyticsDetails> GetAnalyticsDetails();
    Task<DateTime> GetProtectionHistoryItemCountSentAtDate();
    Task SaveProtectionHistoryItemCountSentAtDate(DateTime date);
}
