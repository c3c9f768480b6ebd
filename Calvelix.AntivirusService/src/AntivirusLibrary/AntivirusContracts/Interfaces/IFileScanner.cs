/*
 * Contract for running a file scan: StartScan takes the request and the paths to skip, AbortScan
 * stops it, IsScanning reports progress, and events report the start, each file or archive
 * scanned, threats and completion.
 */
using System;

using Calvelix.AntivirusService.Contracts.Models.FileScanner;

namespace Calvelix.AntivirusLibrary.AntivirusContracts.Interfaces
{
    public interface IFileScanner
    {
        event EventHandler<ScanStart> OnFileScanStarted;

        event EventHandler<ScanResult> OnFileScanComplete;

        event EventHandler<FileScan> OnFileScanned;

        event EventHandler<ArchiveScan> OnArchiveScanned;

        event EventHandler<MaliciousFileInformation> OnThreatFound;

        bool IsScanning();

        void StartScan(ScanRequest request, string[] excludedPaths);

        void AbortScan();
    }
}
