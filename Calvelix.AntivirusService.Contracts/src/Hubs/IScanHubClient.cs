/*
 * Client callbacks: a request for quick scan paths and a notification for each scanned file.
 */
using Calvelix.AntivirusService.Contracts.Events;

namespace Calvelix.AntivirusService.Contracts.Hubs
{
    public interface IScanHubClient
    {
        void GetQuickScanPaths();
        void OnFileScanned(FileScanned fileScan);
    }
}
