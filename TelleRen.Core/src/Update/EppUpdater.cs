using System;
using System.Threading.Tasks;
using NLog;
using TelleRen.Core.Contracts.Update;
using TelleRen.Core.Contracts.Update.Events;
using TelleRen.Core.Contracts.Update.Models;
using TelleRen.Core.EndPointProtection;
using TelleRen.Core.EndPointProtection.Clients;
using Calvelix.Utilities;
using Calvelix.Utilities.Timing;
using EppUpdateResult = Dalrotia.EndpointProtection.UpdateResult;

namespace TelleRen.Core.Update;

/// <summary>
/// Starts engine updates from the installer's update server one at a time and reports each
/// outcome, tagged with who started that run.
/// </summary>
public class EppUpdater : IUpdater
{
    private static readonly ILogger _logger = LogManager.GetCurrentClassLogger();

    private readonly IUpdaterClient _updaterClient;
    private readonly EppInstallerOptions _installerOptions;
    private readonly ITimeProvider _timeProvider;
    private readonly AsyncLock _lock = new AsyncLock();
    private EppUpdateJob _currentJob = EppUpdateJob.CreateFinished();
    private DateTime _lastReportedUpdate = DateTime.MinValue;

    public EppUpdater(IUpdaterClient updaterClient, IUpdaterNotifier updaterNotifier, EppInstallerOptions installerOptions, ITimeProvider timeProvider)
    {
        _updaterClient = updaterClient;
        _installerOptions = installerOptions;
        _timeProvider = timeProvider;
        updaterNotifier.UpdateFinished += OnUpdateFinished;
    }

    public event EventHandler<UpdateFinished> UpdateFinished;
    public event EventHandler UpdateStarting;

    public IUpdateJob CurrentUpdateJob => _currentJob;

    public Task<bool> IsUpdating()
    {
        return _updaterClient.IsUpdating();
    }

    /// <summary>
    /// A caller arriving during a run gets the running job; a run that fails to start ends its job
    /// at once, so the caller never waits on it in vain.
    /// </summary>
    public async Task<IUpdateJob> StartOrGetCurrentUpdate(bool isUpdateBySystem)
    {
        using (await _lock.LockAsync())
        {
            if (!_currentJob.IsFinished || await IsUpdating())
            {
                return _currentJob;
            }

            var job = new EppUpdateJob(isUpdateBySystem);
            _currentJob = job;
            try
            {
                UpdateStarting?.Invoke(this, EventArgs.Empty);
                await _updaterClient.Update(_installerOptions.UpdateServerUrl);
            }
            catch (Exception exception)
            {
                _logger.Error(exception, "Could not start the update");
                var finishedAt = _timeProvider.NowUtc();
                job.Finish(finishedAt);
                UpdateFinished?.Invoke(this, new UpdateFinished(UpdateResult.Error, UpdateFailureReason.InternalError, isUpdateBySystem, finishedAt));
            }

            return job;
        }
    }

    /// <summary>
    /// Reports an update the engine made on its own, when it is newer than the last one reported.
    /// </summary>
    public async Task SynchronizeLastUpdate()
    {
        var lastUpdate = await _updaterClient.GetLastSuccessfulUpdateTime();
        if (lastUpdate <= _lastReportedUpdate)
        {
            return;
        }

        _lastReportedUpdate = lastUpdate;
        UpdateFinished?.Invoke(this, new UpdateFinished(UpdateResult.Success, UpdateFailureReason.None, true, lastUpdate));
    }

    private void OnUpdateFinished(object sender, EppUpdateResult result)
    {
        var job = _currentJob;
        var finishedAt = _timeProvider.NowUtc();
        var isSuccess = result == EppUpdateResult.Success;
        if (isSuccess)
        {
            _lastReportedUpdate = finishedAt;
        }

        job.Finish(finishedAt);
        UpdateFinished?.Invoke(this, new UpdateFinished(
            isSuccess ? UpdateResult.Success : UpdateResult.Error,
            isSuccess ? UpdateFailureReason.None : UpdateFailureReason.Unknown,
            job.IsUpdateBySystem,
            finishedAt));
    }
}
