/*
 * Relays scan commands and queries from this process to the antivirus service's scan hub: commands
 * use Invoke, and calls that return a result use Get. The constructor subscribes to two hub
 * callbacks. FileScanned notifications are re-raised as the local OnFileScanned event. When the
 * hub asks for quick-scan paths, the client sends back folder paths resolved in this process.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Calvelix.AntivirusService.Contracts.Events;
using Calvelix.AntivirusService.Contracts.Models.FileScanner;
using Calvelix.AntivirusService.Contracts.Models.Query;
using Calvelix.Utilities;

namespace Calvelix.Infrastructure.Antivirus.Clients
{
    public class ScanClient : IScanClient
    {
        // paths scanned by quick scan
        private static readonly IReadOnlyCollection<string> QuickScanPaths = new[]
        {
            SpecialPaths.GetPath(SpecialPaths.KnownFolder.Downloads, SpecialPaths.KnownFolderFlags.DefaultPath, false),
            Environment.GetFolderPath(Environment.SpecialFolder.Desktop),
            Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments),
            Environment.GetFolderPath(Environment.SpecialFolder.CommonDesktopDirectory)
        };

        private readonly IAntivirusHubConnection _antivirusConnection;

        public ScanClient(IAntivirusHubConnection antivirusConnection)
        {
            _antivirusConnection = antivirusConnection;
            // Subscribing here means callbacks are relayed as soon as the client exists, without a
            // separate start call.
            LinkHubClientMembersWithLocalOnes();
        }

        public event EventHandler<FileScanned> OnFileScanned;

        public async Task<bool> IsScanning()
        {
            return await _antivirusConnection.ScanHub.Get(x => x.IsScanning());
        }

        public async Task StartFullScan()
        {
            await _antivirusConnection.ScanHub.Invoke(x => x.StartFullScan());
        }

        public async Task StartQuickScan()
        {
            await _antivirusConnection.ScanHub.Invoke(x => x.StartQuickScan());
        }

        public async Task StartCustomScan(string[] paths)
        {
            // The paths are passed on as given, with no checks made here.
            var customScanRequest = new CustomScanRequest
            {
                Paths = paths
            };

            await _antivirusConnection.ScanHub.Invoke(x => x.StartCustomScan(customScanRequest));
        }

        public async Task AbortScan()
        {
            await _antivirusConnection.ScanHub.Invoke(x => x.StopScan());
        }

        public async Task<ScanDetails> GetLatestScanDetails()
        {
            return await _antivirusConnection.ScanHub.Get(x => x.GetLatestScanDetails());
        }

        public async Task<ScanStatistics> GetScanStatistics(int scanId)
        {
            return await _antivirusConnection.ScanHub.Get(x => x.GetScanStatistics(scanId));
        }

        public async Task AddEmptyScan()
        {
            await _antivirusConnection.ScanHub.Invoke(x => x.AddEmptyScan());
        }

        private void LinkHubClientMembersWithLocalOnes()
        {
            _antivirusConnection.ScanHub.Subscribe<FileScanned>(x => x.OnFileScanned, FireFileScanned);
            _antivirusConnection.ScanHub.Subscribe(x => x.GetQuickScanPaths, SetQuickScanPaths);
        }

        private void FireFileScanned(FileScanned args)
        {
            // If nothing is attached to the event, the notification is dropped.
            OnFileScanned?.Invoke(this, args);
        }

        private async void SetQuickScanPaths()
        {
            // Answers the hub's GetQuickScanPaths request by pushing the static list back through
            // Invoke.
            await _antivirusConnection.ScanHub.Invoke(x => x.SetQuickScanPaths(QuickScanPaths));
        }
    }
}
