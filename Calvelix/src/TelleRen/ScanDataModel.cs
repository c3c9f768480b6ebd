/*
 * Tracks scan progress for the UI by turning scan events into bindable properties. Initialization
 * events mark a scan as in progress and put step text in CurrentFile. Start events record the
 * start time and start the refresh timer, per-file events update the file name and count, and
 * completion stops the timer. TimePassed is computed on read and FilesScanned raises no
 * notification of its own, so the timer callback, resets and completion re-raise notifications for
 * them along with CurrentFile and IsScanInProgress.
 */
using System.Threading.Tasks;
using Caliburn.Micro;
using Calvelix.AntivirusService.Contracts.Scanning.Events;
using Calvelix.AntivirusService.Contracts.Scanning.Models;
using Calvelix.Infrastructure.Antivirus.Clients;
using TelleRen.Threats.Events;
using Calvelix.Domain.Antivirus.Events;
using Calvelix.Domain.Concurrency;
using System;
using System.Threading;
using Calvelix.Application.Resources;
using ITimer = Calvelix.Domain.Concurrency.ITimer;

namespace TelleRen
{
    public class ScanDataModel : PropertyChangedBase,
        IHandle<FileScanCompleted>,
        IHandle<FileScanStarted>,
        IHandle<ScanInitializationStarted>,
        IHandle<ThreatsChanged>,
        IHandle<AntivirusServiceAvailabilityChanged>,
        IHandle<FileScanned>,
        IHandle<ScanInitializationChanged>
    {
        private readonly IScanClient _scanClient;
        private readonly ITimer _timer;

        private string _currentFile;
        private bool _isScanInProgress;
        private bool _isScheduledScan;
        /// <summary>
        /// Null before a scan starts and during initialization, which makes CalculatePassedTime
        /// return zero.
        /// </summary>
        private DateTime? _scanStartedAt;

        public ScanDataModel(ITimer timer, IScanClient scanClient)
        {
            _timer = timer;
            _scanClient = scanClient;
        }

        /// <summary>
        /// The setter raises no change notification, so new counts reach bindings only through
        /// NotifyPropertiesChanged.
        /// </summary>
        public long FilesScanned { get; private set; }
        public TimeSpan TimePassed => CalculatePassedTime();
        public bool IsScanInProgress { get => _isScanInProgress; private set => Set(ref _isScanInProgress, value); }
        public bool IsScheduledScan { get => _isScheduledScan; private set => Set(ref _isScheduledScan, value); }
        public string CurrentFile { get => _currentFile; private set => Set(ref _currentFile, value); }

        public async Task HandleAsync(AntivirusServiceAvailabilityChanged message, CancellationToken cancellationToken)
        {
            if (!message.IsAvailable)
            {
                _timer.Stop();
                return;
            }

            // The active scan, if any, decides the state: a set EndDate counts as completed,
            // otherwise the scan runs from its StartDate, and a non-null ScheduleId marks it as
            // scheduled. With no active scan, the current state is kept.
            var scan = await _scanClient.GetActiveScan();

            if (scan is null)
            {
                return;
            }

            if (scan.EndDate is not null)
            {
                ScanCompleted();
            }
            else
            {
                ScanStarted(scan.StartDate, scan.ScheduleId is not null);
            }
        }

        public Task HandleAsync(FileScanCompleted message, CancellationToken cancellationToken)
        {
            ScanCompleted();

            return Task.CompletedTask;
        }

        public Task HandleAsync(FileScanned message, CancellationToken cancellationToken)
        {
            CurrentFile = message.FileName;
            FilesScanned = message.Number;

            return Task.CompletedTask;
        }

        public Task HandleAsync(FileScanStarted message, CancellationToken cancellationToken)
        {
            ScanStarted(message.StartedAt, message.ScheduleId is not null);

            return Task.CompletedTask;
        }

        public Task HandleAsync(ScanInitializationChanged message, CancellationToken cancellationToken)
        {
            IsScanInProgress = true;
            // A step that GetScanInitializationText maps to null leaves the previous CurrentFile
            // text in place.
            CurrentFile = GetScanInitializationText(message.CurrentStep) ?? CurrentFile;

            return Task.CompletedTask;
        }

        public Task HandleAsync(ScanInitializationStarted message, CancellationToken token)
        {
            ScanInitializationStarted(message.ScheduleId is not null);

            return Task.CompletedTask;
        }

        public Task HandleAsync(ThreatsChanged message, CancellationToken cancellationToken)
        {
            NotifyPropertiesChanged();

            return Task.CompletedTask;
        }

        private void ScanInitializationStarted(bool isScheduledScan)
        {
            IsScanInProgress = true;
            IsScheduledScan = isScheduledScan;
            // Clearing the start time keeps TimePassed at zero through initialization, and no
            // timer is started here.
            _scanStartedAt = null;

            ResetVariables(restartTimer: false, resetCurrentFile: true);
        }

        private void ScanStarted(DateTime startedAt, bool isScheduledScan)
        {
            IsScanInProgress = true;
            IsScheduledScan = isScheduledScan;
            _scanStartedAt = startedAt;

            // CurrentFile is kept, so the last initialization step text stays visible until a
            // FileScanned message replaces it. The count goes back to zero and the refresh timer
            // starts.
            ResetVariables(restartTimer: true, resetCurrentFile: false);
        }

        private void ScanCompleted()
        {
            IsScanInProgress = false;

            // After the timer stops, this last notification pushes the final FilesScanned value.
            // Later reads of TimePassed still grow, because _scanStartedAt is not cleared.
            _timer.Stop();
            NotifyPropertiesChanged();
        }

        private void StartRefreshTimer()
        {
            var rnd = new Random();
            // Random.Next excludes its upper bound, so the timeout is between 30 and 79
            // milliseconds, for example 52 ms. When the timer fires, the callback re-raises the
            // four notifications.
            var timeout = TimeSpan.FromMilliseconds(rnd.Next(30, 80));
            _timer.Start(timeout, () =>
            {
                NotifyPropertiesChanged();
                return Task.CompletedTask;
            });
        }

        private void NotifyPropertiesChanged()
        {
            NotifyOfPropertyChange(() => TimePassed);
            NotifyOfPropertyChange(() => FilesScanned);
            NotifyOfPropertyChange(() => CurrentFile);
            NotifyOfPropertyChange(() => IsScanInProgress);
        }

        private void ResetVariables(bool restartTimer, bool resetCurrentFile)
        {
            CurrentFile = resetCurrentFile ? null : CurrentFile;
            FilesScanned = 0;

            NotifyPropertiesChanged();

            if (!restartTimer)
            {
                return;
            }

            StartRefreshTimer();
        }

        private TimeSpan CalculatePassedTime()
        {
            // Example: a start of 10:00:00 with DateTime.UtcNow at 10:00:05 gives 5 seconds. A
            // start time later than now is clamped to zero rather than shown as negative.
            if (_scanStartedAt is null)
            {
                return TimeSpan.Zero;
            }

            var timePassed = DateTime.UtcNow - _scanStartedAt.Value;
            return timePassed < TimeSpan.Zero ? TimeSpan.Zero : timePassed;
        }

        private static string GetScanInitializationText(InitializationStep step)
        {
            // Preparing reuses the Scanning text. Any step not listed yields null, which the
            // ScanInitializationChanged handler treats as "keep the current text".
            return step switch
            {
                InitializationStep.CheckingDb => Texts.Antivirus_Initialization_Step_CheckingDb,
                InitializationStep.UpdatingDb => Texts.Antivirus_Initialization_Step_Updating,
                InitializationStep.Initializing => Texts.Antivirus_Initialization_Step_Initializing,
                InitializationStep.Scanning => Texts.Antivirus_Initialization_Step_Scanning,
                InitializationStep.Preparing => Texts.Antivirus_Initialization_Step_Scanning,
                _ => null,
            };
        }
    }
}
