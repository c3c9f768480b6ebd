/*
 * Starts a scan from a ready request or from a function that builds one, aborts scans, and reports
 * whether setup or a scan is in progress.
 */
using System;
using System.Threading.Tasks;

using Calvelix.AntivirusService.Contracts.Models.FileScanner;

namespace Calvelix.AntivirusService.Scanning.Starters
{
    public interface IScanStarter
    {
        Task StartAsync(ScanRequest request);
        Task StartAsync(Func<Task<ScanRequest>> getRequest);

        bool IsInitializationOrScanInProgress();

        Task Abort();
    }
}
