/*
 * Forwards scanner events from a connected client to this notifier's events. The constructor hands
 * OnConnected to the provider's scanner connection. OnConnected attaches handlers for status,
 * session finish, per-file finish and malware found. Each handler re-raises the same argument with
 * the notifier as sender.
 */
using Dalrotia.EndpointProtection;
using TelleRen.Core.EndPointProtection.Connection;
using System;

namespace TelleRen.Core.EndPointProtection.Notifiers
{
    public class ScannerEppNotifier : IScannerNotifier
    {
        public event EventHandler<ScanStatus> ScanStatusChanged;
        public event EventHandler<ScanStatistic> ScanFinished;
        public event EventHandler<FileItem> FileScanned;
        public event EventHandler<MalwareItem> ThreatFound;

        public ScannerEppNotifier(IConnectedClientProvider clientProvider)
        {
            clientProvider.ForScanner()
                .OnceConnected(OnConnected);
        }

        private void OnConnected(IScanner scanner)
        {
            // Each -= before += keeps a single subscription per handler when OnConnected is called
            // more than once on the same scanner.
            scanner.StatusChanged -= OnScanStatusChanged;
            scanner.StatusChanged += OnScanStatusChanged;
            scanner.ScanSessionFinished -= OnScanFinished;
            scanner.ScanSessionFinished += OnScanFinished;
            scanner.FileScanFinished -= OnFileScanned;
            scanner.FileScanFinished += OnFileScanned;
            scanner.MalwareFound -= OnThreatFound;
            scanner.MalwareFound += OnThreatFound;
        }

        /// <summary>
        /// The null-conditional Invoke makes forwarding a no-op when nobody has subscribed, and
        /// subscribers see this notifier rather than the scanner as sender.
        /// </summary>
        private void OnScanStatusChanged(object sender, ScanStatus args) => ScanStatusChanged?.Invoke(this, args);
        private void OnScanFinished(object sender, ScanStatistic args) => ScanFinished?.Invoke(this, args);
        private void OnFileScanned(object sender, FileItem args) => FileScanned?.Invoke(this, args);
        private void OnThreatFound(object sender, MalwareItem args) => ThreatFound?.Invoke(this, args);
    }
}
