using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using TelleRen.Core.EndPointProtection.Connection;
using Dalrotia.EndpointProtection;

namespace TelleRen.Core.EndPointProtection.Clients;

/// <summary>
/// Starts and cancels engine scans and re-raises the scanner's events with this wrapper as sender.
/// </summary>
public class ScannerEppClient : IScannerClient, IScannerNotifier
{
    /// <summary>
    /// Infected files are moved into the quarantine rather than deleted outright.
    /// </summary>
    private static readonly ScanConfiguration _scanConfiguration = new ScanConfiguration
    {
        DeleteInfectedFile = true,
        QuarantineInfectedFileBeforeDeletion = true
    };

    /// <summary>
    /// All scans share the one static configuration above.
    /// </summary>
    private readonly ConnectedClient<IScanner> _client;

    public ScannerEppClient(IConnectedClientProvider connectedClientProvider)
    {
        _client = connectedClientProvider.ForScanner();
        // Each reconnect brings a new scanner object, and this puts the handlers on it; without
        // it, events stop after the first disconnect.
        _client.WithConnectionActions(Subscribe, Unsubscribe);
    }

    public event EventHandler<ScanStatus> ScanStatusChanged;
    public event EventHandler<ulong> FilesToScanCounted;
    public event EventHandler<FileItem> FileScanned;
    public event EventHandler<MalwareItem> ThreatFound;
    public event EventHandler<ScanStatistic> ScanFinished;

    public async Task StartFullScan()
    {
        // Predefined scans pass an empty path list, and custom scans pass no predefined scan.
        await Start(PredefinedScans.SystemScan, new List<string>());
    }

    public async Task StartQuickScan()
    {
        await Start(PredefinedScans.QuickScan, new List<string>());
    }

    public async Task StartCustomScan(string[] paths)
    {
        // A null paths array faults the returned task with ArgumentNullException.
        await _client.Execute(c => c.StartCustomized(new List<PredefinedScans>(), paths.ToList(), _scanConfiguration));
    }

    public async Task Cancel()
    {
        await _client.Execute(c => c.Stop());
    }

    private async Task Start(PredefinedScans scan, List<string> paths)
    {
        await _client.Execute(c => c.StartCustomized(new List<PredefinedScans> { scan }, paths, _scanConfiguration));
    }

    private void Subscribe(IScanner scanner)
    {
        scanner.StatusChanged += OnStatusChanged;
        scanner.FilesToScanCounted += OnFilesToScanCounted;
        scanner.FileScanFinished += OnFileScanned;
        scanner.MalwareFound += OnThreatFound;
        scanner.ScanSessionFinished += OnScanFinished;
    }

    private void Unsubscribe(IScanner scanner)
    {
        scanner.StatusChanged -= OnStatusChanged;
        scanner.FilesToScanCounted -= OnFilesToScanCounted;
        scanner.FileScanFinished -= OnFileScanned;
        scanner.MalwareFound -= OnThreatFound;
        scanner.ScanSessionFinished -= OnScanFinished;
    }

    /// <summary>
    /// Subscribers stay on this object across reconnects, while the scanner object behind it is
    /// replaced each time.
    /// </summary>
    private void OnStatusChanged(object sender, ScanStatus e) => ScanStatusChanged?.Invoke(this, e);
    private void OnFilesToScanCounted(object sender, ulong e) => FilesToScanCounted?.Invoke(this, e);
    private void OnFileScanned(object sender, FileItem e) => FileScanned?.Invoke(this, e);
    private void OnThreatFound(object sender, MalwareItem e) => ThreatFound?.Invoke(this, e);
    private void OnScanFinished(object sender, ScanStatistic e) => ScanFinished?.Invoke(this, e);
}
