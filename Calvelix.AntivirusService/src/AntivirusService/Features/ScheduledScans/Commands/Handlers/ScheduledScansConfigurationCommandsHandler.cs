/*
 * Handles the commands that create, edit and switch scheduled scans on or off. The enabled state
 * is stored as an EnabledAt timestamp: the current UTC time when on, null when off. The same
 * repository call that sets it also resets the delay. After each change the schedule is read back
 * from the repository and published as ScheduledScanUpdated. Turning a schedule on or off also
 * publishes ScheduledScanStateChanged. The turn-all commands first store the enable-on-startup
 * setting and then update every schedule.
 */
using MediatR;
using Calvelix.Utilities.Timing;
using TelleRen.Persistence.Contracts.ScheduledScans;
using NLog;
using Calvelix.AntivirusService.Features.ScheduledScans.Events;
using Calvelix.Messaging;
using Calvelix.AntivirusService.Features.Scanning.Mappers;
using Calvelix.AntivirusService.Features.ScheduledScans.Mappers;

namespace Calvelix.AntivirusService.Features.ScheduledScans.Commands.Handlers
{
    public class ScheduledScansConfigurationCommandsHandler:
        IRequestHandler<TurnOnAllScheduledScansCommand>,
        IRequestHandler<TurnOffAllScheduledScansCommand>,
        IRequestHandler<TurnOnScheduledScanCommand>,
        IRequestHandler<TurnOffScheduledScanCommand>,
        IRequestHandler<CreateScheduledScanCommand>,
        IRequestHandler<UpdateScheduledScanCommand>
    {
        private static readonly NLog.ILogger _logger = NLog.LogManager.GetCurrentClassLogger();

        private readonly IScheduledScanRepository _scheduledScanRepository;
        private readonly IScheduledScansSettingsRepository _scheduledScansSettingsRepository;
        private readonly ITimeProvider _timeProvider;
        private readonly IEventAggregator _eventAggregator;

        public ScheduledScansConfigurationCommandsHandler(IScheduledScanRepository scheduledScanRepository,
            ITimeProvider timeProvider,
            IScheduledScansSettingsRepository scheduledScansSettingsRepository,
            IEventAggregator eventAggregator)
        {
            _scheduledScanRepository = scheduledScanRepository;
            _timeProvider = timeProvider;
            _scheduledScansSettingsRepository = scheduledScansSettingsRepository;
            _eventAggregator = eventAggregator;
        }

        public async Task Handle(CreateScheduledScanCommand request, CancellationToken cancellationToken)
        {
            _logger.Info($"Creating Scheduled Scan {request.Type} {request.Days} {request.Hour} {request.Minute}");
            var now = _timeProvider.NowUtc();
            // New schedules start enabled, with EnabledAt set to now. Days are stored as one
            // string with elements joined by ';', the form later passed to ParseDaysOfWeek.
            var scheduledScan = new ScanSchedule()
            {
                Type = request.Type.ToPersistence(),
                Days = String.Join(";", request.Days),
                Hour = request.Hour,
                Minute = request.Minute,
                EnabledAt = now
            };
            await _scheduledScanRepository.AddScheduledScan(scheduledScan);
            // Reads the stored schedule back by the Id the object holds after AddScheduledScan,
            // then publishes it.
            await PublishScanScheduleUpdated(scheduledScan.Id);
        }

        public async Task Handle(TurnOffAllScheduledScansCommand request, CancellationToken cancellationToken)
        {
            _logger.Info("Disabling Scheduled Scans");
            // The startup setting is written before any schedule changes, so a failure partway
            // through the schedules still leaves it off.
            await _scheduledScansSettingsRepository.SetShouldEnableScheduledScansOnStartup(shouldEnable: false);
            await SetScheduledScansEnabledAt(null);
        }

        public async Task Handle(TurnOffScheduledScanCommand request, CancellationToken cancellationToken)
        {
            _logger.Info($"Disabling Scheduled Scan {request.Id}");
            // Unlike turning all off, this leaves the enable-on-startup setting unchanged.
            await UpdateEnabledAtAndResetDelay(request.Id, null);
            await PublishScanScheduleUpdated(request.Id);
            // Published after ScheduledScanUpdated, so listeners get the update event first.
            await PublishScheduledScanDisabled(request.Id);
        }

        public async Task Handle(TurnOnAllScheduledScansCommand request, CancellationToken cancellationToken)
        {
            _logger.Info("Enabling Scheduled Scans");
            await _scheduledScansSettingsRepository.SetShouldEnableScheduledScansOnStartup(true);
            await SetScheduledScansEnabledAt(_timeProvider.NowUtc());
        }

        public async Task Handle(TurnOnScheduledScanCommand request, CancellationToken cancellationToken)
        {
            _logger.Info($"Enabling Scheduled Scan {request.Id}");
            await UpdateEnabledAtAndResetDelay(request.Id, _timeProvider.NowUtc());
            await PublishScanScheduleUpdated(request.Id);
            await PublishScheduledScanEnabled(request.Id);
        }

        public async Task Handle(UpdateScheduledScanCommand request, CancellationToken cancellationToken)
        {
            _logger.Info($"Updating Scheduled Scan {request.Id}");
            // EnabledAt is not passed here, so an edit keeps the schedule's current on/off state.
            await _scheduledScanRepository.UpdateScheduleDetails(
                request.Id, 
                request.Type.ToPersistence(), 
                String.Join(";", request.Days),
                request.Hour,
                request.Minute);
            await PublishScanScheduleUpdated(request.Id);
        }

        private async Task PublishScanScheduleUpdated(int scheduleId)
        {
            var schedule = await _scheduledScanRepository.GetScheduledScan(scheduleId);
            // Built from the stored schedule, not from the command. The enabled flag is true
            // exactly when EnabledAt is not null.
            var message = new ScheduledScanUpdated(
                schedule.Id,
                schedule.Type.ToExternal(),
                ScheduledScanModelMapper.ParseDaysOfWeek(schedule.Days),
                schedule.Hour,
                schedule.Minute,
                schedule.EnabledAt != null);
            await _eventAggregator.PublishAsync(message);
        }

        private async Task PublishScheduledScanEnabled(int scheduleId)
        {
            await PublishScheduledScanStateChanged(scheduleId, true);
        }

        private async Task PublishScheduledScanDisabled(int scheduleId)
        {
            await PublishScheduledScanStateChanged(scheduleId, false);
        }

        /// <summary>
        /// The schedule is read only for its id and type. The enabled flag comes from the caller,
        /// not from the stored EnabledAt.
        /// </summary>
        private async Task PublishScheduledScanStateChanged(int scheduleId, bool isEnabled)
        {
            var schedule = await _scheduledScanRepository.GetScheduledScan(scheduleId);
            var message = new ScheduledScanStateChanged()
            {
                IsEnabled = isEnabled,
                ScheduledScanId = schedule.Id,
                ScanType = schedule.Type.ToExternal()
            };
            await _eventAggregator.PublishAsync(message);
        }

        /// <summary>
        /// Updates each schedule one by one, publishing for each what the single on/off handlers
        /// publish; a failure stops the loop, leaving later schedules unchanged.
        /// </summary>
        private async Task SetScheduledScansEnabledAt(DateTime? enabledAt)
        {
            var schedules = await _scheduledScanRepository.GetScheduledScans();
            // A null list is handled as if there were no schedules: nothing is updated or
            // published.
            if (schedules is null)
            {
                return;
            }
            foreach (var schedule in schedules)
            {
                await UpdateEnabledAtAndResetDelay(schedule.Id, enabledAt);
                await PublishScanScheduleUpdated(schedule.Id);
                // A non-null enabledAt means turning on, so for example a timestamp gives true and
                // null gives false.
                await PublishScheduledScanStateChanged(schedule.Id, enabledAt != null);
            }
        }

        /// <summary>
        /// Besides setting EnabledAt, the repository call resets the schedule's delay in the same
        /// operation.
        /// </summary>
        private async Task UpdateEnabledAtAndResetDelay(int scheduledScanId, DateTime? enabledAt)
        {
            await _scheduledScanRepository.UpdateEnabledAtAndResetDelay(scheduledScanId, enabledAt);
        }
    }
}
