/*
 * Asynchronous scan contract covering full, quick and custom-path scans, aborting and adding an
 * empty scan. It reads the latest scan details without an id and statistics by integer scan id.
 * OnFileScanned pushes FileScanned payloads to subscribers.
 */
using System;
using System.Threading.Tasks;
using Calvelix.AntivirusService.Contracts.Events;
using Calvelix.AntivirusService.Contracts.Models.FileScanner;
using Calvelix.AntivirusService.Contracts.Models.Query;

namespace Calvelix.Infrastructure.Antivirus.Clients
{
    public interface IScanClient
    {
        event EventHandler<FileScanned> OnFileScanned;

        Task<bool> IsScanning();

        Task StartFullScan();

        Task StartQuickScan();

        Task StartCustomScan(string[] paths);

        Task AbortScan();

        Task AddEmptyScan();

        Task<ScanDetails> GetLatestScanDetails();

        Task<ScanStatistics> GetScanStatistics(int scanId);
    }
}
