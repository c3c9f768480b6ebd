/*
 * Gives clients calls to start, stop, pause and continue file scans and to ask whether a scan is
 * running, and passes the shared FileScanner's events on to every connected client. Each new hub
 * instance moves the scanner event subscriptions onto itself under a static lock, so the scanner
 * holds one set of this hub's handlers. StartFileScan logs each folder, then starts the scan with
 * the paths from ExceptedPathsProvider. The other commands go straight to the scanner, and each is
 * recorded as an analytics event.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Calvelix.AntivirusLibrary;
using Calvelix.AntivirusLibrary.AntivirusContracts.FileScanner;
using Calvelix.AntivirusService.Hubs.Interfaces;
using Autofac;
using Microsoft.AppCenter.Analytics;
using NLog;

namespace Calvelix.AntivirusService.Hubs
{
    public class FileScannerHub : BaseHub<IFileScannerHub>
    {
        private readonly FileScanner _fileScanner;
        private readonly ExceptedPathsProvider _exceptedPathsProvider;
        /// <summary>
        /// Static, so the lock and the current subscriber are shared by every hub instance.
        /// </summary>
        private static readonly object SubscriptionLock = new object();
        private static FileScannerHub _subscribedHub;

        public FileScannerHub(IComponentContext context) : base(context, LogManager.GetCurrentClassLogger())
        {
            _fileScanner = context.Resolve<FileScanner>();
            _exceptedPathsProvider = context.Resolve<ExceptedPathsProvider>();

            // Only the most recently constructed hub stays subscribed; the previous instance's
            // handlers are removed so they do not stack on the scanner.
            lock (SubscriptionLock)
            {
                if (_subscribedHub != null)
                {
                    _subscribedHub._fileScanner.OnThreatFound -= _subscribedHub.FileScannerOnOnThreatFound;
                    _subscribedHub._fileScanner.OnFileScanComplete -= _subscribedHub.FileScannerOnOnFileScanComplete;
                    _subscribedHub._fileScanner.OnFileScan -= _subscribedHub.FileScannerOnOnFileScan;
                }
                _fileScanner.OnThreatFound += FileScannerOnOnThreatFound;
                _fileScanner.OnFileScanComplete += FileScannerOnOnFileScanComplete;
                _fileScanner.OnFileScan += FileScannerOnOnFileScan;
                _subscribedHub = this;
            }
        }

        public void StartFileScan(List<string> folders)
        {
            // A null list throws here, before the try block, so this method does not log that
            // failure.
            Analytics.TrackEvent("FileScannerHub_StartFileScan",
                new Dictionary<string, string> { { "folders_count", folders.Count.ToString() } });
            
            try
            {
                // ForEach needs a one-argument action, so this picks the overload that only logs
                // the path. Clients get no per-folder notice here.
                folders.ForEach(FileScannerOnOnFileScan);

                // Any exception from starting the scan is logged and swallowed, so the caller gets
                // no error back.
                _fileScanner.StartScan(folders, _exceptedPathsProvider.GetExceptedFiles());
            }
            catch (Exception e)
            {
                Logger.Error(e, "FileScanHub_StartFileScan");
            }
        }

        public void StopFileScan()
        {
            Analytics.TrackEvent("FileScannerHub_StopFileScan", null);
            _fileScanner.AbortScan();
        }


        public void PauseFileScan()
        {
            Analytics.TrackEvent("FileScannerHub_PauseFileScan", null);
            _fileScanner.PauseScan();
        }

        public void ContinueFileScan()
        {
            Analytics.TrackEvent("FileScannerHub_ContinueFileScan", null);
            _fileScanner.ContinueScan();
        }

        /// <summary>
        /// Handler for the OnFileScan event; it sends the path to all clients, unlike the logging
        /// overload below.
        /// </summary>
        private void FileScannerOnOnFileScan(object sender, string path)
        {
            Clients.All.OnFileScanStarted(path);
        }

        private void FileScannerOnOnFileScanComplete(object sender, int totalFilesScanned)
        {
            Clients.All.OnFileScanComplete(totalFilesScanned);
        }

        private void FileScannerOnOnThreatFound(object sender, MaliciousFileInformation maliciousFileInfo)
        {
            Clients.All.OnMaliciousFileFound(maliciousFileInfo);
        }

        private void FileScannerOnOnFileScan(string scanPath)
        {
            Logger.Info(scanPath);
        }

        public async Task<bool> IsAntivirusScanning()
        {
            // The check is synchronous; FromResult only wraps it in a completed task.
            return await Task.FromResult(_fileScanner.IsScanning());
        }
    }
}
