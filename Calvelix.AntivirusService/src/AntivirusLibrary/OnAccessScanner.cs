/*
 * Connects the Savapi on-access engine to real-time protection, keeping a Status and raising
 * events that callers subscribe to. Start, stop and snooze each run on the thread pool and drive
 * the engine's scan switch. The first start with the engine ready attaches per-scanner setup
 * handlers, creates scanners and sets global options. For each file, the pre-scan callback clears
 * a per-scanner malware flag, the status callback sets it and records the finding, and the result
 * callback reads it to deny access and raise events. This shared state lives in each scanner's
 * userData, so these callbacks depend on the engine calling them in that order.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using Dalrotia.SavapiNET;
using NLog;
using Calvelix.AntivirusLibrary.AntivirusContracts.EventArgs;
using Calvelix.AntivirusLibrary.AntivirusContracts.Interfaces;
using Calvelix.AntivirusLibrary.Logging;
using Calvelix.AntivirusLibrary.Options;
using Calvelix.AntivirusService.Contracts.Models.RealtimeProtection;
using Calvelix.Utilities.Environments;
using Calvelix.Utilities.FileSystem;

namespace Calvelix.AntivirusLibrary
{
    /// <summary>
    /// Each public event uses explicit accessors over a private delegate field, which lets the
    /// class raise it with a null check when nobody has subscribed.
    /// </summary>
    public class OnAccessScanner : IOnAccessScanner
    {
        private static readonly ILogger logger = LogManager.GetCurrentClassLogger();
        private static readonly ILogger scanLogger = ScanLogManager.GetLogger<OnAccessScanner>();
        private readonly IFileSystemService fileSystemService;
        private readonly RealtimeProtectionOptions options;
        private readonly IEnvironmentNameProvider environmentNameProvider;
        /// <summary>
        /// Set once the one-time engine setup has run. Stop and snooze leave it set, so a later
        /// start skips setup and only calls OnAccessStartScan.
        /// </summary>
        private bool isOnaccessScanningInitialized;

        private EventHandler<OnAccessMaliciousFileInfo> onMaliciousFileFound;
        private EventHandler<OnFileScanStartedArgs> onFileScanStarted;
        private EventHandler<OnFileScanFinishedArgs> onFileScanFinished;
        private EventHandler<RealtimeProtectionStatus> onRealtimeProtectionChanged;
        private EventHandler onRealtimeProtectionStartFailed;
        private EventHandler<TimeSpan?> onRealtimeProtectionSnoozed;

        /// <summary>
        /// Holds the enum's default value until a start, stop or snooze assigns it.
        /// </summary>
        private RealtimeProtectionStatus status;

        public OnAccessScanner(IFileSystemService fileSystemService, RealtimeProtectionOptions options,
            IEnvironmentNameProvider environmentNameProvider)
        {
            this.fileSystemService = fileSystemService;
            this.options = options;
            this.environmentNameProvider = environmentNameProvider;
        }

        public event EventHandler<OnAccessMaliciousFileInfo> OnMaliciousFileFound
        {
            add => onMaliciousFileFound += value;
            remove => onMaliciousFileFound -= value;
        }

        public event EventHandler<OnFileScanStartedArgs> OnFileScanStarted
        {
            add => onFileScanStarted += value;
            remove => onFileScanStarted -= value;
        }

        public event EventHandler<OnFileScanFinishedArgs> OnFileScanFinished
        {
            add => onFileScanFinished += value;
            remove => onFileScanFinished -= value;
        }

        public event EventHandler<RealtimeProtectionStatus> OnRealtimeProtectionChanged
        {
            add => onRealtimeProtectionChanged += value;
            remove => onRealtimeProtectionChanged -= value;
        }

        public event EventHandler OnRealtimeProtectionStartFailed
        {
            add => onRealtimeProtectionStartFailed += value;
            remove => onRealtimeProtectionStartFailed -= value;
        }

        public event EventHandler<TimeSpan?> OnRealtimeProtectionSnoozed
        {
            add => onRealtimeProtectionSnoozed += value;
            remove => onRealtimeProtectionSnoozed -= value;
        }

        public RealtimeProtectionStatus Status
        {
            get => status;
            private set => status = value;
        }

        /// <summary>
        /// Any exception thrown by setup outside StartScanning, such as from
        /// OnAccessCreateScanners, surfaces through the returned task.
        /// </summary>
        public async Task StartAsync()
        {
            await Task.Run(() => StartRealtimeProtection());
        }

        private void StartRealtimeProtection()
        {
            // Only On is refused. Off and SnoozeScheduled both go on to start, so starting again
            // is how a snooze ends.
            if (Status == RealtimeProtectionStatus.On)
            {
                logger.Warn("Realtime protection is already starting");
                return;
            }

            // When the engine reports no on-access initialization, setup is skipped but starting
            // is still attempted below.
            if (Savapi.IsOnAccessInitialized && !isOnaccessScanningInitialized)
            {
                // The handlers are attached before OnAccessCreateScanners, so they are in place
                // before any scanner is created.
                Savapi.OnAccessScannerInitCallback += OnAccessInstanceInitialized;
                Savapi.OnAccessScannerUninitCallback += OnAccessInstanceUninitialized;

                Savapi.OnAccessCreateScanners();

                if (environmentNameProvider.IsDebug)
                {
                    logger.Warn("Using increased-debug mode");
                    // Debug mode also narrows scanned extensions to the fixed list below and takes
                    // its exclusions from the options.
                    Savapi.onAccess.ScanTimeout = 20;
                    Savapi.onAccess.ExceptedFiles = options.FileExclusionsForDebug;
                    Savapi.onAccess.ExtensionsList = "DEBUG;TEST";
                }

                Savapi.onAccess.ScanAtFileChanges = true;

                isOnaccessScanningInitialized = true;
            }

            // On failure Status keeps its old value and no change event is raised.
            if (!StartScanning()) return;

            Status = RealtimeProtectionStatus.On;
            onRealtimeProtectionChanged?.Invoke(this, RealtimeProtectionStatus.On);
        }

        /// <summary>
        /// Two failure cases are kept apart. A scan already in progress only logs a warning, while
        /// any other exception also raises the start-failed event.
        /// </summary>
        private bool StartScanning()
        {
            try
            {
                Savapi.OnAccessStartScan();
                return true;
            }
            catch (SavapiException e) when (e.Code == Dalrotia.SavapiNET.Status.OAScanInProgress)
            {
                logger.Warn(e, "Failed to start realtime protection - already running!");
                return false;
            }
            catch (Exception e)
            {
                logger.Error(e, "Failed to start realtime protection");
                InvokeRealtimeProtectionStartFailedEvent();
                return false;
            }
        }

        public async Task StopAsync()
        {
            await Task.Run(() => StopRealtimeProtection());
        }

        private void StopRealtimeProtection()
        {
            // An exception here propagates before Status changes. Otherwise Status becomes Off
            // even if scanning was not running.
            Savapi.OnAccessStopScan();

            Status = RealtimeProtectionStatus.Off;
            onRealtimeProtectionChanged?.Invoke(this, RealtimeProtectionStatus.Off);
        }

        public async Task SnoozeAsync(TimeSpan? snoozeTime)
        {
            await Task.Run(() => SnoozeRealtimeProtection(snoozeTime));
        }

        private void SnoozeRealtimeProtection(TimeSpan? snoozeTime)
        {
            // Snoozing stops the engine just as stopping does. Only the status and events differ.
            Savapi.OnAccessStopScan();

            const RealtimeProtectionStatus newStatus = RealtimeProtectionStatus.SnoozeScheduled;
            Status = newStatus;
            onRealtimeProtectionChanged?.Invoke(this, RealtimeProtectionStatus.SnoozeScheduled);

            // A null duration still leaves the snooze scheduled, but no snoozed event is raised.
            // Nothing here resumes scanning, so that is left to whoever handles the event.
            if (!snoozeTime.HasValue) return;

            onRealtimeProtectionSnoozed?.Invoke(this, snoozeTime);
        }

        private void OnAccessInstanceInitialized(object sender, OnAccessInstanceEventArgs e)
        {
            // Each scanner gets APC settings. The check level comes from options, while the upload
            // level is fixed at 4.
            e.scanner.Options.ScanArchive = true;
            e.scanner.Options.ScanMode = "APC";
            e.scanner.Options.ApcFileExtensionsPolicy = "all";
            e.scanner.Options.ApcPeMode = ApcMode.FULL;
            e.scanner.Options.ApcCheckRiskRatingLevel = options.ApcRiskLevel;
            e.scanner.Options.Fpc = true;
            e.scanner.Options.ApcUploadRiskRatingLevel = 4;

            // These five handlers are the same ones that OnAccessInstanceUninitialized removes. A
            // handler added here without a matching removal there would stay attached.
            e.scanner.OnApcScan += CallbackAPCScan;
            e.scanner.OnPreScan += CallbackPreScan;
            e.scanner.OnArchiveOpen += CallbackOpenArchive;
            e.scanner.OnReportFileStatus += CallbackReportFileStatus;
            e.scanner.OnAccessFileResult += CallbackOnAccessFileResult;
        }

        private void OnAccessInstanceUninitialized(object sender, OnAccessInstanceEventArgs e)
        {
            e.scanner.OnPreScan -= CallbackPreScan;
            e.scanner.OnArchiveOpen -= CallbackOpenArchive;
            e.scanner.OnReportFileStatus -= CallbackReportFileStatus;
            e.scanner.OnAccessFileResult -= CallbackOnAccessFileResult;
            e.scanner.OnApcScan -= CallbackAPCScan;
        }

        private void CallbackOpenArchive(object sender, OpenArchiveEventArgs e)
        {
            // Only top-level archives (Level 0) are checked against the limit, and nested archives
            // are never cancelled here. If the size cannot be read, scanning continues.
            if (e.OpenArchiveData.FileDetails.Level != 0) return;

            var fileName = e.OpenArchiveData.FileDetails.Name;

            if (!fileSystemService.TryGetFileSizeInBytes(fileName, out var size)) return;

            // The comparison is inclusive. With a 100-byte limit, an archive of exactly 100 bytes
            // is cancelled.
            if (size >= options.ScanArchiveSizeLimitInBytes)
            {
                scanLogger.Info($"File bigger than limit {options.ScanArchiveSizeLimitInBytes}");
                e.Cancel = true;
            }
        }

        private void CallbackOnAccessFileResult(object sender, OnAccessFileResultEventArgs e)
        {
            // malwareFound was cleared in CallbackPreScan and set in CallbackReportFileStatus for
            // this same scanner, so this verdict covers the file and every archive entry scanned
            // under it.
            var scanner = (Scanner)sender;
            scanLogger.Trace($"OnAccess file: {e.OnAccessFileResult.Filename}, malware status: {scanner.userData.malwareFound}");
            if (!scanner.userData.malwareFound)
            {
                OnFileScanFinished(e);
                return;
            }

            // Deny is set before the events are raised. Scan-finished fires in both branches,
            // after the malicious-file event when malware was found.
            e.OnAccessScanAction = OnAccessScanAction.Deny;

            InvokeMalwareFound(e, scanner);

            OnFileScanFinished(e);
        }

        /// <summary>
        /// The sender is cast to Scanner, like in the other callbacks that touch userData.
        /// </summary>
        private void CallbackPreScan(object sender, PreScanEventArgs e)
        {
            var preScanEventArgs = e;

            // The started event fires only for files outside archives, and each such file resets
            // malwareFound. Entries inside an archive keep the findings of the archive so far.
            if (!e.PreScanData.FileDetails.Type.HasFlag(FileType.InArchive))
            {
                ((Scanner)sender).userData.malwareFound = false;
                OnFileScanStarted(preScanEventArgs);
                return;
            }
        }

        /// <summary>
        /// The method is static because it touches only the sender's userData and the static scan
        /// logger.
        /// </summary>
        private static void CallbackReportFileStatus(object sender, FileStatusEventArgs e)
        {
            var scanner = (Scanner)sender;
            var scanAnswer = e.FileStatusData.ScanAnswer;

            scanLogger.Trace($"File {e.FileStatusData.FileDetails.Name} scan result {scanAnswer}");

            switch (scanAnswer)
            {
                case ScanStatus.Suspicious:
                case ScanStatus.Dangerous:
                    scanner.userData.malwareFound = true;
                    break;
                // Other answers return without touching the flag, so a clean archive entry after a
                // dangerous one does not clear the file's verdict.
                default:
                    return;
            }

            // These fields are overwritten by each finding. With several findings, the
            // malicious-file event carries the last one reported.
            scanner.userData.malwareName = e.FileStatusData.MalwareInfo.Name;
            scanner.userData.malwareType = e.FileStatusData.MalwareInfo.Type;
            scanner.userData.fileType = e.FileStatusData.FileDetails.Type;
        }

        private void CallbackAPCScan(object sender, ApcScanEventArgs e)
        {
            scanLogger.Trace($"{e.ApcScanData.FileDetails.Name}: Stage {e.ApcScanData.Stage}, RiskLevel {e.ApcScanData.RiskRatingLevel}");

            switch (e.ApcScanData.Stage)
            {
                case ApcScanStage.PreFilter:
                    // With ApcRiskLevel 3, a level of 3 or more gives Continue and a level of 2
                    // gives Suspicious.
                    e.ApcScanResult = e.ApcScanData.RiskRatingLevel >= options.ApcRiskLevel ? ApcScanResult.Continue : ApcScanResult.Suspicious;
                    break;
                case ApcScanStage.PostScan:
                    e.ApcScanResult = ApcScanResult.Report;
                    break;
                case ApcScanStage.PreHashCheck:
                case ApcScanStage.PreUpload:
                    // Stages not listed here leave ApcScanResult as the engine set it.
                    e.ApcScanResult = ApcScanResult.Continue;
                    break;
            }
        }

        private void InvokeRealtimeProtectionStartFailedEvent()
        {
            onRealtimeProtectionStartFailed?.Invoke(this, EventArgs.Empty);
        }

        private void OnFileScanStarted(PreScanEventArgs e)
        {
            var isInArchive = e.PreScanData.FileDetails.Type.HasFlag(FileType.InArchive);
            var pathToFile = e.PreScanData.FileDetails.Name;
            // Timestamps are in UTC, as in the finished and malicious-file events.
            OnFileScanStartedArgs eventArgs = new OnFileScanStartedArgs(pathToFile, DateTime.UtcNow, isInArchive);

            onFileScanStarted?.Invoke(this, eventArgs);
        }

        private void OnFileScanFinished(OnAccessFileResultEventArgs e)
        {
            var pathToFile = e.OnAccessFileResult.Filename;
            var eventArgs = new OnFileScanFinishedArgs(pathToFile, DateTime.UtcNow);

            onFileScanFinished?.Invoke(this, eventArgs);
        }

        private void InvokeMalwareFound(OnAccessFileResultEventArgs args, Scanner scanner)
        {
            var isEicarFile = IsEicarFile(args.OnAccessFileResult.Filename);

            // fileType comes from the last finding, so this is true when that finding was an
            // archive entry.
            var isInArchive = scanner.userData.fileType.HasFlag(FileType.InArchive);

            onMaliciousFileFound?.Invoke(this, new OnAccessMaliciousFileInfo(args.OnAccessFileResult.Filename,
                scanner.userData.malwareName, scanner.userData.malwareType, DateTime.UtcNow, isInArchive,
                isEicarFile));
        }

        /// <summary>
        /// Four checks run in order, and the first match returns true. All are case-sensitive
        /// substring or suffix tests on the full path.
        /// </summary>
        private static bool IsEicarFile(string fileName)
        {
            // The name is matched against a fixed 32-character suffix.
            var isEicarTestfileFromDalrotia = fileName.EndsWith("44d88612fea8a8f36de82e1278abb02f");

            if (isEicarTestfileFromDalrotia) return true;

            // The first test matches anywhere under the current user's internet cache folder whose
            // path contains lowercase eicar.
            if (fileName.Contains(Environment.GetFolderPath(Environment.SpecialFolder.InternetCache))
                && fileName.Contains("eicar"))
            {
                return true;
            }

            // The second test needs the path to contain an eicar folder under local application
            // data and to end in .vmdk.
            if (fileName.Contains(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "eicar"))
                && fileName.EndsWith(".vmdk"))
            {
                return true;
            }

            var fileExtensionRemoved = Path.ChangeExtension(fileName, null);

            // The last test is true only when the path without its extension parses as a GUID and
            // the full path also ends with eicar.com.
            if (!Guid.TryParse(fileExtensionRemoved, out _)) return false;

            return fileName.EndsWith("eicar.com");

        }
    }
}
