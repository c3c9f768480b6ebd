/*
 * Runs a one-time migration that replaces the stored scan schedules with a default quick and full
 * pair when fewer than two exist. A persisted completion flag, checked under an async lock,
 * ensures only the first run changes data; later runs return false. ServiceStarted (for services
 * not marked new) and ScanInitializationStarted can both trigger it. ScheduledScansMigrated is
 * published only once a subscription activation has been seen and the ServiceStarted run changed
 * data, checked from both handlers so either arrival order works.
 */
namespace Calvelix.AntivirusService.Features.ScheduledScans.ProcessManagers;

using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using AntivirusService.Features.ScheduledScans.Events;
using AntivirusService.Features.ScheduledScans.Mappers;
using AntivirusService.Features.Scanning.Events;
using AntivirusService.Features.Subscription.Events;
using AntivirusService.HostingEnvironment.Events;
using TelleRen.Persistence.Contracts.Scanning;
using TelleRen.Persistence.Contracts.ScheduledScans;
using TelleRen.Persistence.Contracts.Settings;
using Calvelix.Messaging;
using Utilities;
using Utilities.Timing;

public class ScheduledScansMigrationManager :
    IHandle<ServiceStarted>,
    IHandle<ScanInitializationStarted>,
    IHandle<AntivirusSubscriptionActivated>
{
    private readonly ITimeProvider _timeProvider;
    private readonly IScheduledScanRepository _scheduledScanRepository;
    private readonly IAntivirusSettingsRepository _antivirusSettingsRepository;
    private readonly IServiceSettingsRepository _serviceSettingsRepository;
    private readonly IEventAggregator _eventAggregator;
    /// <summary>
    /// These flags live only in memory; _hadMigrated is set solely by the ServiceStarted handler.
    /// </summary>
    private bool _antivirusActivated;
    private bool _hadMigrated;
    private readonly AsyncLock _lock = new();

    public ScheduledScansMigrationManager(
        ITimeProvider timeProvider,
        IScheduledScanRepository scheduledScanRepository,
        IAntivirusSettingsRepository antivirusSettingsRepository,
        IServiceSettingsRepository serviceSettingsRepository,
        IEventAggregator eventAggregator)
    {
        _timeProvider = timeProvider;
        _scheduledScanRepository = scheduledScanRepository;
        _antivirusSettingsRepository = antivirusSettingsRepository;
        _serviceSettingsRepository = serviceSettingsRepository;
        _eventAggregator = eventAggregator;
        eventAggregator.Subscribe(this, true);
    }

    public async Task HandleAsync(AntivirusSubscriptionActivated message, CancellationToken cancellationToken)
    {
        _antivirusActivated = true;
        await NotifyScansMigrated();
    }

    public async Task HandleAsync(ScanInitializationStarted message, CancellationToken cancellationToken)
    {
        // The result is discarded here, so a migration done on this path never sets _hadMigrated
        // and never triggers ScheduledScansMigrated.
        await TryMigrateScheduledScansIfNotCompleted();
    }

    public async Task HandleAsync(ServiceStarted message, CancellationToken cancellationToken)
    {
        // A service marked new skips both migration and notification on this event.
        var isNewService = await IsNewService();
        if (isNewService)
        {
            return;
        }

        _hadMigrated = await TryMigrateScheduledScansIfNotCompleted();

        await NotifyScansMigrated();
    }

    private async Task<bool> TryMigrateScheduledScansIfNotCompleted()
    {
        using (await _lock.LockAsync())
        {
            var migrationDone = await IsMigrationCompleted();
            if (migrationDone)
            {
                return false;
            }

            var hadMigrated = false;
            var scheduledScansCount = await GetScheduledScansCount();
            // Zero or one existing schedule is replaced by the defaults; two or more are kept
            // untouched, yet the migration is still marked complete.
            if (scheduledScansCount < 2)
            {
                await DeleteCurrentScheduledScans();
                await AddNewScheduledScans();
                hadMigrated = true;
            }

            await SetMigrationCompleted();

            return hadMigrated;
        }
    }

    private async Task<bool> IsNewService()
    {
        var serviceSettings = await _serviceSettingsRepository.GetServiceSettings();

        return serviceSettings.IsNewService;
    }

    private Task<int> GetScheduledScansCount()
    {
        return _scheduledScanRepository.GetScheduledScansCount();
    }

    private Task DeleteCurrentScheduledScans()
    {
        return _scheduledScanRepository.DeleteAllScheduledScans();
    }


    /// <summary>
    /// Holds all seven DayOfWeek values, Sunday through Saturday.
    /// </summary>
    private static readonly DayOfWeek[] _allWeekDays = Enum.GetValues(typeof(DayOfWeek)).Cast<DayOfWeek>().ToArray();

    private async Task AddNewScheduledScans()
    {
        // Uses local time two minutes ago; for example, local Tuesday 10:00 gives 09:58, a full
        // scan on Wednesday and quick scans on the other six days. At Tuesday 00:01 it becomes
        // Monday 23:59, so the full scan falls on Tuesday.
        var scheduleNewScansAt = _timeProvider.Now().Add(-TimeSpan.FromMinutes(2));

        //We apply this logic to have quick scans on all days but one, where we make a full system scan
        var fullScanDay = scheduleNewScansAt.AddDays(1).DayOfWeek;
        var quickScanDays = _allWeekDays.Where(v => v != fullScanDay).ToArray();

        await AddEnabledScheduledScanAndNotify(ScanType.Quick, scheduleNewScansAt, quickScanDays);
        // The single full-scan day binds to the params array as a one-element list.
        await AddEnabledScheduledScanAndNotify(ScanType.Full, scheduleNewScansAt,fullScanDay);

        await _eventAggregator.PublishAsync(new ScheduledScansInitialized());
    }

    /// <summary>
    /// Hour and Minute are taken in the caller's local time, while EnabledAt is converted to UTC;
    /// Days becomes the enum names joined by semicolons, e.g. "Monday;Tuesday".
    /// </summary>
    private async Task AddEnabledScheduledScanAndNotify(ScanType scanType, DateTime scheduleTime, params DayOfWeek[] days)
    {
        var fastScanSchedule = new ScanSchedule {
            Type = scanType,
            Hour = scheduleTime.Hour,
            Minute = scheduleTime.Minute,
            EnabledAt = scheduleTime.ToUniversalTime(),
            Days = String.Join(';', days)
        };

        await _scheduledScanRepository.AddScheduledScan(fastScanSchedule);
        // Publishing ScheduledScanUpdated lets ScanScheduleManager add the recurring job for the
        // new schedule.
        await _eventAggregator.PublishAsync(fastScanSchedule.ToScheduledScanUpdated());
    }

    private async Task NotifyScansMigrated()
    {
        if (ShouldNotifyAboutScansUpdated())
        {
            await _eventAggregator.PublishAsync(new ScheduledScansMigrated());
        }
    }

    private bool ShouldNotifyAboutScansUpdated()
    {
        // Both conditions are needed, so whichever of activation or migration comes second
        // triggers the event.
        return _antivirusActivated && _hadMigrated;
    }


    private Task<bool> IsMigrationCompleted()
    {
        return _antivirusSettingsRepository.IsScheduledScansMigrationCompleted();
    }

    private Task SetMigrationCompleted()
    {
        return _antivirusSettingsRepository.SaveIsScheduledScansMigrationCompleted(true);
    }
}
