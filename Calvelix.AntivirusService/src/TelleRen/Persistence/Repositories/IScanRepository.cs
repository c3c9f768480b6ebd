/*
 * Persists scans: reads the latest or last completed scan and a scan's statistics, adds or updates
 * scans, and finds the real-time protection scan id.
 */
using System.Threading.Tasks;

using Calvelix.AntivirusService.Contracts.Models.Persistence;
using Calvelix.AntivirusService.Contracts.Models.Query;

namespace TelleRen.Persistence.Repositories
{
    public interface IScanRepository
    {
        Task<Scan> GetLatestScan();
        Task<Scan> GetLastCompletedScan();
        Task<ScanStatistics> GetScanStatistics(int scanId);

        Task AddScan(Scan scan);
        Task UpdateScan(Scan scan);
        Task<int> GetRealtimeProtectionScanId();
        /// <summary>
        /// This is the only synchronous member, and it ensures the real-time protection scan record
        /// exists.
        /// </summary>
        void EnsureRealtimeScanExists();
    }
}
