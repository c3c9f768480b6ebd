/*
 * Starts full, quick or custom scans, and cancels a running scan, through a connected IScanner
 * client. Every start goes to StartCustomized with a predefined-scan list, a path list and one
 * shared static ScanConfiguration. Full and quick scans pass a single predefined scan and an empty
 * path list. Custom scans pass no predefined scan and the caller's paths.
 */
using System.Threading.Tasks;
using TelleRen.Core.EndPointProtection.Connection;
using Dalrotia.EndpointProtection;
using System.Collections.Generic;
using System.Linq;

namespace TelleRen.Core.EndPointProtection.Clients
{
    public class ScannerEppClient : IScannerClient
    {
        /// <summary>
        /// A single static empty path list serves every full and quick scan.
        /// </summary>
        private static readonly List<string> emptyConfig = new List<string>();
        private readonly ConnectedClient<IScanner> _connectedClient;

        public ScannerEppClient(IConnectedClientProvider connectedClientProvider)
        {
            _connectedClient = connectedClientProvider.ForScanner();
        }

        public Task StartFullScan()
        {
            return _connectedClient.Using(scanner => scanner.StartCustomized(ToList(PredefinedScans.SystemScan), emptyConfig, ScanConfig));
        }

        public Task StartQuickScan()
        {
            return _connectedClient.Using(scanner => scanner.StartCustomized(ToList(PredefinedScans.QuickScan), emptyConfig, ScanConfig));
        }

        public Task StartCustomScan(string[] paths)
        {
            // Custom is the empty predefined list, so the caller's paths are the only targets
            // given to the scanner.
            return _connectedClient.Using(scanner => scanner.StartCustomized(Custom, paths.ToList(), ScanConfig));
        }

        public Task Cancel()
        {
            return _connectedClient.Using(scanner => scanner.Stop());
        }

        private static List<PredefinedScans> ToList(PredefinedScans one)
        {
            return new List<PredefinedScans> {one};
        }

        private static readonly List<PredefinedScans> Custom = new List<PredefinedScans>();
        /// <summary>
        /// Every scan started here shares these settings: all files, medium heuristics, archive
        /// scanning by default extensions, infected files deleted after quarantine, and both cloud
        /// scans on.
        /// </summary>
        private static readonly ScanConfiguration config = new ScanConfiguration
        {
            FileScanType = FileScanType.AllFiles, 
            HeuristicsLevel = HeuristicsLevel.Medium, 
            IsArchiveScanEnabled = true,
            ArchiveScanMode = ArchiveScanMode.DefaultExtensions,
            ArchiveMaxSize = 0,
            DeleteInfectedFile = true,
            QuarantineInfectedFileBeforeDeletion = true,
            IsProtectionCloudScanEnabled = true,
            IsUrlCloudScanEnabled = true
        };

        private static ScanConfiguration ScanConfig => config;
    }
}
