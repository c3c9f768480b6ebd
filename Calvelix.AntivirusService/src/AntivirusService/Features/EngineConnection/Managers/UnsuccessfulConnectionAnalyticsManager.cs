/*
 * Sends an analytics event for every failed engine connection attempt, describing the conditions
 * around the failure. These are whether a manual scan is running, whether the connector says a
 * connection should be possible, the realtime protection status, and whether the failure came
 * within 30 seconds of the last completed update. The only state kept is the finish time of the
 * most recent UpdateCompleted. It is stored by one handler and read when a failure is reported.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using TelleRen.Core.Contracts.EngineConnection;
using TelleRen.Core.Contracts.RealtimeProtection.Models;
using TelleRen.Core.Contracts.RealtimeProtection;
using TelleRen.Core.Contracts.Scanning;
using Calvelix.AntivirusService.Features.EngineConnection.Events;
using Calvelix.AntivirusService.Features.Update.Events;
using Calvelix.Messaging;
using Calvelix.Utilities.Timing;
using Calvelix.Utilities.Windows.Analytics;

namespace Calvelix.AntivirusService.Features.EngineConnection.Managers;

public class UnsuccessfulConnectionAnalyticsManager : IHandle<AntivirusEngineConnectionFailed>, IHandle<UpdateCompleted>
{
    private readonly IManualScanner _manualScanner;
    private readonly IAntivirusEngineConnector _antivirusEngineConnector;
    private readonly IRealtimeProtectionScanner _realtimeProtectionScanner;
    private readonly IAnalyticsLogger _analyticsLogger;
    private readonly ITimeProvider _timeProvider;
    /// <summary>
    /// Holds FinishedAt from the latest UpdateCompleted. Before any update arrives it keeps the
    /// default DateTime, so the gap to now is huge and AfterUpdate reports False.
    /// </summary>
    private DateTime _lastUpdateTime;
    
    public UnsuccessfulConnectionAnalyticsManager(
        IManualScanner manualScanner,
        IAntivirusEngineConnector antivirusEngineConnector,
        IRealtimeProtectionScanner realtimeProtectionScanner,
        IAnalyticsLogger analyticsLogger,
        IEventAggregator eventAggregator, ITimeProvider timeProvider)
    {
        _manualScanner = manualScanner;
        _antivirusEngineConnector = antivirusEngineConnector;
        _realtimeProtectionScanner = realtimeProtectionScanner;
        _analyticsLogger = analyticsLogger;
        _timeProvider = timeProvider;

        eventAggregator.Subscribe(this);
    }

    public Task HandleAsync(AntivirusEngineConnectionFailed message, CancellationToken cancellationToken)
    {
        // The properties are gathered at the moment of failure, not when the attempt started.
        _analyticsLogger.Event("Av_Engine_ConnectionFailed", GetProperties());

        return Task.CompletedTask;
    }

    /// <summary>
    /// The assignment is the handler's whole effect. It runs for every update result, and
    /// Task.FromResult just returns a completed task.
    /// </summary>
    public Task HandleAsync(UpdateCompleted message, CancellationToken cancellationToken) => Task.FromResult(_lastUpdateTime = message.FinishedAt);

    private PropertyDictionary GetProperties()
    {
        bool isScanning = _manualScanner.IsScanning();
        bool shouldBeAbleToConnectToEngine = _antivirusEngineConnector.ShouldBeAbleToConnect();
        RealtimeProtectionStatus protectionStatus = _realtimeProtectionScanner.Status;
        bool disconnectAfterUpdate = IsDisconnectAfterUpdate();

        return new PropertyDictionary
        {
            { "IsScanInProgress", isScanning.ToString() },
            { "ConnectionToAVIsAvailable", shouldBeAbleToConnectToEngine.ToString() },
            { "RealtimeProtectionStatus", protectionStatus.ToString() },
            { "AfterUpdate", disconnectAfterUpdate.ToString() },
        };
    }

    private bool IsDisconnectAfterUpdate()
    {
        var timeDiff = _timeProvider.NowUtc() - _lastUpdateTime;

        // The comparison is strictly less than 30 seconds. A failure 20 seconds after the update
        // finished gives True, and one exactly 30 seconds after gives False.
        return timeDiff < TimeSpan.FromSeconds(30);
    }
}
