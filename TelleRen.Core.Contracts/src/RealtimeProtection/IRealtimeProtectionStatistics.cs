/*
 * Reads the count of files scanned by realtime protection, and resets that statistic.
 */
namespace TelleRen.Core.Contracts.RealtimeProtection;

public interface IRealtimeProtectionStatistics
{
    Task<ulong> GetScannedFilesCount();
    Task ResetStatistics();
}
