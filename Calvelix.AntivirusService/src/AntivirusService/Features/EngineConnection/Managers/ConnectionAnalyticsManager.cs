/*
 * Sends an analytics event whenever the antivirus engine disconnects or fails to connect,
 * attaching a snapshot of scan activity, connector availability, realtime protection status and
 * whether an update finished shortly before. The constructor subscribes the instance to the event
 * aggregator for all three message types. Update completions only record their finish time, which
 * the two failure handlers later read through GetProperties.
 */
using Calvelix.AntivirusService.Features.EngineConnection.Events;
using Calvelix.AntivirusService.Features.Update.Events;
using TelleRen.Core.Contracts.EngineConnection;
using TelleRen.Core.Contracts.RealtimeProtection;
using TelleRen.Core.Contracts.RealtimeProtection.Models;
using TelleRen.Core.Contracts.Scanning;
using Calvelix.Messaging;
using System;
using System.Threading;
using System.Threading.Tasks;
using Calvelix.Utilities.Timing;
using Calvelix.Utilities.Windows.Analytics;

namespace Calvelix.AntivirusService.Features.EngineConnection.Managers;

public class ConnectionAnalyticsManager : IHandle<AntivirusEngineDisconnected>, IHandle<AntivirusEngineConnectionFailed>,
    IHandle<UpdateCompleted>
{
    private readonly IManualScanner _manualScanner;
    private readonly IAntivirusEngineConnector _antivirusEngineConnector;
    private readonly IRealtimeProtectionScanner _realtimeProtectionScanner;
    private readonly IAnalyticsLogger _analyticsLogger;
    private readonly ITimeProvider _timeProvider;
    /// <summary>
    /// Stays at the default DateTime until the first UpdateCompleted arrives, so AfterUpdate
    /// reports False before any update.
    /// </summary>
    private DateTime _lastUpdateTime;
    
    public ConnectionAnalyticsManager(IManualScanner manualScanner, 
        IAntivirusEngineConnector antivirusEngineConnector,
        IRealtimeProtectionScanner realtimeProtectionScanner, 
        IAnalyticsLogger analyticsLogger,
        IEventAggregator eventAggregator, 
        ITimeProvider timeProvider)
    {
        _manualScanner = manualScanner;
        _antivirusEngineConnector = antivirusEngineConnector;
        _realtimeProtectionScanner = realtimeProtectionScanner;
        _analyticsLogger = analyticsLogger;
        _timeProvider = timeProvider;
        eventAggregator.Subscribe(this);
    }
    
    public Task HandleAsync(AntivirusEngineDisconnected message, CancellationToken cancellationToken)
    {
        _analyticsLogger.Event("AvEngineDisconnected", GetProperties());
        return Task.CompletedTask;
    }

    public Task HandleAsync(AntivirusEngineConnectionFailed message, CancellationToken cancellationToken)
    {
        _analyticsLogger.Event("AvEngineConnectionFailed", GetProperties());
        return Task.CompletedTask;
    }
    
    /// <summary>
    /// Task.FromResult wraps the assigned time only to return a completed task; the value itself is
    /// not used.
    /// </summary>
    public Task HandleAsync(UpdateCompleted message, CancellationToken cancellationToken) => 
        Task.FromResult(_lastUpdateTime = message.FinishedAt);

    private PropertyDictionary GetProperties()
    {
        // Each value is read when the failure event is handled, so the properties describe the
        // state at that moment.
        var isScanInProgress = _manualScanner.IsScanning();
        var connectionToAVIsAvailable = _antivirusEngineConnector.ShouldBeAbleToConnect();
        RealtimeProtectionStatus realtimeProtectionStatus = _realtimeProtectionScanner.Status;
        var isDisconnectAfterUpdate = IsDisconnectAfterUpdate();
        
        return new PropertyDictionary
        {
            { "IsScanInProgress", isScanInProgress.ToString() },
            { "ConnectionToAVIsAvailable", connectionToAVIsAvailable.ToString() },
            { "RealtimeProtectionStatus", realtimeProtectionStatus.ToString() },
            { "AfterUpdate", isDisconnectAfterUpdate.ToString() }
        };
    }
    
    private bool IsDisconnectAfterUpdate()
    {
        var timeSinceLastUpdate = _timeProvider.NowUtc() - _lastUpdateTime;
        // The comparison is strictly less than 30 seconds. A finish at 12:00:00 and a disconnect
        // at 12:00:20 give True, while one at 12:00:30 gives False. A finish time later than now
        // gives a negative span, which also yields True.
        return timeSinceLastUpdate < TimeSpan.FromSeconds(30);
    }
}
