/*
 * Async contract over scan records. AddScan creates a record and returns its int id, and GetScan
 * and GetScanStatistics take that id back. UpdateScan writes a whole changed Scan.
 */
using System;
using System.Threading.Tasks;

namespace TelleRen.Persistence.Contracts.Scanning
{
    public interface IScanRepository
  {
    Task<Scan> GetLatestScan();

    Task<Scan> GetLastCompletedScan();

    Task<Scan> GetLastCompletedScan( ScanType scanType );

    Task<ScanStatistics> GetScanStatistics( int scanId );

    /// <summary>
    /// scheduleId may be null, and endDate defaults to null when the caller leaves it out.
    /// </summary>
    Task<int> AddScan( ScanType scanType,
                       int? scheduleId,
                       DateTime startDate,
                       DateTime? endDate = null );

    Task UpdateScan( Scan scan );

    /// <summary>
    /// Returns an int id rather than a Scan object.
    /// </summary>
    Task<int> EnsureRealtimeScanExists();

    Task<Scan> GetScan( int scanId );

    Task<bool> HasCompletedScan();
  }
}
