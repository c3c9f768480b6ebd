/*
 * Data record pairing an integer Id with a nullable DateTime, so the timestamp may be absent.
 */
using System;

namespace TelleRen.Persistence.Contracts.Common;

public class AnalyticsDetails
{
    public int Id { get; set; }
    public DateTime? ProtectionHistoryItemCountSentAtDate { get; set; }
}
