/*
 * Decides when antivirus updates run and records when they finished. An engine connection triggers
 * an update only once the full UpdateInterval has passed. An update is also triggered when the
 * machine returns to the Active power state, when the update check interval passes, and after a
 * successful setup, which stores its finish time and forces an update. StartOrGetCurrentUpdate
 * applies gates in order: a running update goes to the updater, a running scan or an unmet
 * MinimumUpdateInterval returns a finished job, and otherwise an update starts.
 * StartOrGetCurrentUpdateForce skips every gate.
 */
using NLog;
using TelleRen.Core.Contracts.Update;
using TelleRen.Persistence.Contracts.Settings;
using Calvelix.AntivirusService.Features.EngineConnection.Events;
using Calvelix.AntivirusService.Features.Scanning.Starters;
using Calvelix.AntivirusService.Features.Setup.Events;
using Calvelix.AntivirusService.Features.Update.Events;
using Calvelix.AntivirusService.Features.Update.Options;
using Calvelix.AntivirusService.HostingEnvironment.Events;
using Calvelix.Messaging;
using Calvelix.Utilities.Timing;
using Time = Calvelix.Utilities.Time;

namespace Calvelix.AntivirusService.Features.Update.Managers;

public class UpdateManager :
    IUpdateManager,
    IHandle<UpdateCompleted>,
    IHandle<HostingEnvironment.Events.PowerEvent>,
    IHandle<UpdateCheckIntervalPassed>,
    IHandle<SetupFinished>,
    IHandle<AntivirusEngineConnected>
{
    private readonly IAntivirusSettingsRepository _antivirusSettingsRepository;

    private readonly IUpdater _updater;
    private readonly UpdateOptions _options;
    private readonly ITimeProvider _timeProvider;
    private readonly IAwaiter _awaiter;
    private readonly IScanStarter _scanStarter;

    public UpdateManager(
        UpdateOptions updateOptions,
        IEventAggregator eventAggregator,
        IAntivirusSettingsRepository antivirusSettingsRepository,
        IUpdater updater,
        ITimeProvider timeProvider,
        IAwaiter awaiter,
        IScanStarter scanStarter)
    {
        _options = updateOptions;
        _antivirusSettingsRepository = antivirusSettingsRepository;
        _updater = updater;
        _timeProvider = timeProvider;
        _awaiter = awaiter;
        _scanStarter = scanStarter;

        // Subscribes for the five handled events during construction.
        eventAggregator.Subscribe(this);
    }

    public async Task HandleAsync(
        AntivirusEngineConnected message,
        CancellationToken cancellationToken)
    {
        var updateIntervalPassed = await HasUpdateIntervalPassed();

        if (updateIntervalPassed)
        {
            // This call still goes through the gates, so the minimum interval or a running scan
            // can also hold this update back.
            await StartOrGetCurrentUpdate();
        }

        // Runs whether or not an update was started above.
        await _updater.SynchronizeLastUpdate();
    }

    public async Task HandleAsync(
        PowerEvent message,
        CancellationToken cancellationToken)
    {
        // Other power states are ignored; the log line is written after the update call returns.
        if (message.PowerState == HostingEnvironment.System.MachineState.Active)
        {
            await StartOrGetCurrentUpdate();
            _logger.Info("Updating after power change");
        }
    }

    public async Task HandleAsync(SetupFinished message, CancellationToken cancellationToken)
    {
        if (message.WasSuccess)
        {
            // Saved before the forced call. The forced path does not consult the minimum interval,
            // so the date just written cannot hold this update back.
            await _antivirusSettingsRepository.SaveLastUpdateUtcDate(message.FinishedAt);
            await StartOrGetCurrentUpdateForce();
        }
    }

    public async Task HandleAsync(UpdateCheckIntervalPassed message, CancellationToken cancellationToken)
    {
        await StartOrGetCurrentUpdate();
    }

    public async Task HandleAsync(UpdateCompleted message, CancellationToken cancellationToken)
    {
        // Every finished update, failed ones included, moves the stored date, so the interval
        // checks count from the last attempt.
        await _antivirusSettingsRepository.SaveLastUpdateUtcDate(message.FinishedAt);
    }

    public async Task<bool> IsUpdating()
        => await _updater.IsUpdating();

    /// <summary>
    /// Returns the updater's current job as it is, without starting anything.
    /// </summary>
    public IUpdateJob GetCurrentUpdate() => _updater.CurrentUpdateJob;

    public async Task<IUpdateJob> StartOrGetCurrentUpdate(bool updateBySystem = true)
    {
        // A running update skips the scan and interval gates, and the request is passed to the
        // updater's own StartOrGetCurrentUpdate.
        if (await IsUpdating())
        {
            _logger.Info("Update in progress. Skipping starting new update...");
            return await StartOrGetCurrentUpdateForce(updateBySystem);
        }

        if (_scanStarter.IsInitializationOrScanInProgress())
        {
            _logger.Info("Scan in progress. Skipping update...");
            // No update starts here; the caller gets an already-finished job from
            // EppUpdateJob.CreateFinished instead of a running one.
            return TelleRen.Core.Update.EppUpdateJob.CreateFinished();
        }

        var hasMinimumIntervalPassed = await HasMinimumUpdateIntervalPassed();

        if (!hasMinimumIntervalPassed)
        {
            _logger.Info("Minimum interval for update has not passed");
            return TelleRen.Core.Update.EppUpdateJob.CreateFinished();
        }

        _logger.Info("Starting new update");
        return await StartOrGetCurrentUpdateForce(updateBySystem);
    }

    public async Task<IUpdateJob> StartOrGetCurrentUpdateForce(bool updateBySystem = true)
    {
        _logger.Info("Forcing to update");
        return await _updater.StartOrGetCurrentUpdate(updateBySystem);
    }

    /// <summary>
    /// Both interval checks read the same stored date, the one written after a successful setup and
    /// after each completed update. They differ only in the option they compare it with.
    /// </summary>
    private async Task<bool> HasMinimumUpdateIntervalPassed()
    {
        var lastUpdateDate = await _antivirusSettingsRepository.GetLastUpdateUtcDate();

        return Time.IsIntervalPassed(_timeProvider, lastUpdateDate, _options.MinimumUpdateInterval);
    }

    private async Task<bool> HasUpdateIntervalPassed()
    {
        var lastUpdateDate = await _antivirusSettingsRepository.GetLastUpdateUtcDate();

        return Time.IsIntervalPassed(_timeProvider, lastUpdateDate, _options.UpdateInterval);
    }

    private static readonly ILogger _logger = LogManager.GetCurrentClassLogger();
}
