using System;
using System.Threading.Tasks;
using Dalrotia.EndpointProtection;

namespace TelleRen.Core.EndPointProtection.Clients;

public interface IScannerClient
{
    Task StartFullScan();
    Task StartQuickScan();
    /// <summary>
    /// Custom scans cover only the given paths, with no predefined scan added.
    /// </summary>
    Task StartCustomScan(string[] paths);
    Task Cancel();
}

public interface IScannerNotifier
{
    event EventHandler<ScanStatus> ScanStatusChanged;
    event EventHandler<ulong> FilesToScanCounted;
    event EventHandler<FileItem> FileScanned;
    event EventHandler<MalwareItem> ThreatFound;
    event EventHandler<ScanStatistic> ScanFinished;
}
