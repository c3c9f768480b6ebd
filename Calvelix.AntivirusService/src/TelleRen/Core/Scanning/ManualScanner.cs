/*
 * Runs one manual antivirus scan at a time through a scanner client and turns the notifier's
 * low-level callbacks into this service's scan events. StartScan, under an async lock, replaces
 * the shared ScanState and asks the client to start the scan type named by the command. Later
 * notifier callbacks advance that state: an InProgress status raises ScanStarted, a finish
 * notification stamps the finish time and raises ScanFinished, and each threat is forwarded as
 * ThreatFound. Scanned-file callbacks that are not errors bump a counter in the state and are
 * sampled down to at most one ScanStatisticsChanged per configured interval. Dispose undoes the
 * notifier subscriptions made in the constructor.
 */
using System;
using System.Reactive.Linq;
using System.Threading.Tasks;
using NLog;
using TelleRen.Core.Common;
using TelleRen.Core.Contracts.Common.Events;
using TelleRen.Core.Contracts.Scanning;
using TelleRen.Core.Contracts.Scanning.Events;
using TelleRen.Core.Contracts.Scanning.Models;
using TelleRen.Core.EndPointProtection.Clients;
using TelleRen.Core.EndPointProtection.Notifiers;
using TelleRen.Core.Scanning.Options;
using Calvelix.Utilities;
using Calvelix.Utilities.Timing;

namespace TelleRen.Core.Scanning
{
    public class ManualScanner : IManualScanner, IDisposable
    {
        private static readonly ILogger Logger = LogManager.GetCurrentClassLogger();

        private readonly ManualScannerOptions _options;
        private readonly IScannerClient _scannerClient;
        private readonly IScannerNotifier _scannerNotifier;
        private readonly ITimeProvider _timeProvider;

        /// <summary>
        /// Serializes StartScan and CancelScan so that the IsScanning check and the creation of a
        /// new state happen as one step; notifier callbacks do not take this lock.
        /// </summary>
        private readonly AsyncLock _lock = new AsyncLock();
        private readonly IDisposable _scanStatisticsChangedObserver;

        /// <summary>
        /// Null until the first accepted StartScan and replaced on each one after that; every
        /// notifier callback reads it.
        /// </summary>
        private ScanState _scanState;

        public event EventHandler<ScanStarted> ScanStarted;
        public event EventHandler<ScanFinished> ScanFinished;
        public event EventHandler<ScanStatisticsChanged> ScanStatisticsChanged;
        public event EventHandler<ThreatFound> ThreatFound;

        public ManualScanner(
            ManualScannerOptions options,
            IScannerClient scannerClient,
            IScannerNotifier scannerNotifier,
            ITimeProvider timeProvider)
        {
            _options = options;
            _scannerNotifier = scannerNotifier;
            _timeProvider = timeProvider;

            _scannerClient = scannerClient;

            // Subscribed at construction, so notifications can arrive before any scan is started
            // here; the handlers guard with IsScanning.
            _scannerNotifier.ScanStatusChanged += OnScanStatusChanged;
            _scannerNotifier.ScanFinished += OnScanFinished;
            _scannerNotifier.ThreatFound += OnThreatFound;

            _scanStatisticsChangedObserver = CreateScanStatisticsChangedObserver();
        }

        public bool IsScanning()
        {
            // Returns false before any scan has been started.
            return _scanState?.IsScanning ?? false;
        }

        public async Task StartScan(StartScanCommand command)
        {
            using (await _lock.LockAsync())
            {
                DateTime startedAt;
                // A start request made while a scan is running is dropped silently, and the caller
                // gets no error.
                if (IsScanning())
                {
                    return;
                }

                startedAt = _timeProvider.NowUtc();

                // The state is replaced before the client is called, so callbacks raised during
                // the call act on this scan's state.
                _scanState = new ScanState(command, startedAt);
                _scanState.UpdateToStarting();

                try
                {
                    await Start(command);
                }
                catch (Exception exception)
                {
                    // Start failures, including the ArgumentException for an unhandled type, are
                    // logged and not rethrown. The state is marked finished with the start time as
                    // its finish time, and this path raises no ScanFinished event.
                    Logger.Error(exception, $"An exception occurred while starting to scan. Type: {command.Type}, scheduleId: {command.ScheduleId}");

                    _scanState.UpdateToFinished(startedAt);
                }
            }
        }

        public async Task CancelScan()
        {
            using (await _lock.LockAsync())
            {
                // Cancel is sent whatever the current state; the state itself changes only through
                // later notifier callbacks.
                await _scannerClient.Cancel();
            }
        }

        private Task Start(StartScanCommand command)
        {
            // Only SelectedFiles uses command.Paths; Full and Quick ignore them.
            switch (command.Type)
            {
                case ScanType.Full:
                    return _scannerClient.StartFullScan();

                case ScanType.Quick:
                    return _scannerClient.StartQuickScan();

                case ScanType.SelectedFiles:
                    return _scannerClient.StartCustomScan(command.Paths);
            }

            throw new ArgumentException($"Provided {nameof(command.Type)} has not been implemented yet: {command.Type}");
        }

        private IDisposable CreateScanStatisticsChangedObserver()
        {
            // The counter is incremented in Select, before Sample, so every non-error file is
            // counted even when its event is dropped. For example, 250 files scanned within one
            // interval produce a single event that carries the last file's path and a count of
            // 250. An interval with no new files emits nothing, and sampled events are raised on
            // the scheduler's timer thread rather than on the notifier's thread.
            return
                Observable
                    .FromEventPattern<EventHandler<Dalrotia.EndpointProtection.FileItem>, Dalrotia.EndpointProtection.FileItem>(
                        h => _scannerNotifier.FileScanned += h,
                        h => _scannerNotifier.FileScanned -= h)
                    .Where(args => args.EventArgs.ScanResult != Dalrotia.EndpointProtection.FileScanResult.Error)
                    .Select(args => CreateScanStatisticsChanged(args.EventArgs))
                    .Sample(_options.ScanStatisticsChangedNotificationInterval)
                    .Subscribe(OnScanStatisticsChanged);
        }

        private void OnScanStatusChanged(object sender, Dalrotia.EndpointProtection.ScanStatus status)
        {
            if (!IsScanning())
            {
                Logger.Warn("Not scanning, scan status changed notification received.");
                return;
            }

            // Only InProgress is acted on here; completion is handled by OnScanFinished.
            if (status != Dalrotia.EndpointProtection.ScanStatus.InProgress)
            {
                return;
            }

            _scanState.UpdateToInProgress();

            // ScanStarted is raised on each InProgress notification received while scanning, not
            // when StartScan returns.
            OnScanStarted(_scanState);
        }

        private ScanStatisticsChanged CreateScanStatisticsChanged(Dalrotia.EndpointProtection.FileItem avFile)
        {
            var scannedFilesCount = _scanState.IncrementFilesScannedCount();

            return new ScanStatisticsChanged(avFile.FilePath, scannedFilesCount);
        }

        private void OnScanFinished(object sender, Dalrotia.EndpointProtection.ScanStatistic statistic)
        {
            // Ignored unless a scan started on this instance is still active.
            if (!IsScanning())
            {
                Logger.Warn("Not scanning, scan finished notification received.");
                return;
            }

            _scanState.UpdateToFinished(_timeProvider.NowUtc());

            OnScanFinished(_scanState, statistic);
        }

        private void OnThreatFound(object sender, Dalrotia.EndpointProtection.MalwareItem avMalwareItem)
        {
            // Threats are forwarded without an IsScanning check and are stamped with the time of
            // the notification.
            OnThreatFound(avMalwareItem, _timeProvider.NowUtc());
        }

        private void OnScanStarted(ScanState scanState)
        {
            var command = _scanState.Command;
            var eventArgs = new ScanStarted(command.Paths, command.Type, command.ScheduleId, scanState.StartedAt);

            ScanStarted?.Invoke(this, eventArgs);
        }

        private void OnScanFinished(ScanState scanState, Dalrotia.EndpointProtection.ScanStatistic statistic)
        {
            // A scan counts as successful only when its end status is Finished.
            var isSuccess = statistic.EndScanStatus == Dalrotia.EndpointProtection.ScanStatus.Finished;
            // FinishedAt and PassedTime are read with .Value, which relies on UpdateToFinished
            // having been called just before.
            var eventArgs = new ScanFinished(
                scanState.FinishedAt.Value,
                scanState.PassedTime.Value,
                statistic.ScannedFilesCount,
                statistic.InfectedFilesCount,
                isSuccess);

            ScanFinished?.Invoke(this, eventArgs);
        }

        private void OnScanStatisticsChanged(ScanStatisticsChanged args)
        {
            ScanStatisticsChanged?.Invoke(this, args);
        }

        private void OnThreatFound(Dalrotia.EndpointProtection.MalwareItem avMalwareItem, DateTime scanDate)
        {
            var eventArgs = new ThreatFound(
                avMalwareItem.FilePath,
                avMalwareItem.MalwareName,
                ThreatTypeParser.Parse(avMalwareItem.MalwareName),
                scanDate,
                isReTracked: false);

            ThreatFound?.Invoke(this, eventArgs);
        }

        public void Dispose()
        {
            // Stopping the sampled subscription first ends statistics events; then the notifier
            // handlers are detached.
            _scanStatisticsChangedObserver.Dispose();
            _scannerNotifier.ScanStatusChanged -= OnScanStatusChanged;
            _scannerNotifier.ScanFinished -= OnScanFinished;
            _scannerNotifier.ThreatFound -= OnThreatFound;
        }
    }
}
