/*
 * Turns realtime protection back on automatically after a pause, and warns shortly before it does.
 * A pause event sets two timers: a reminder that publishes RealtimeResumingSoon and a resume timer
 * that sends TurnOnRealtimeProtectionCommand. Extending a pause reschedules both timers from the
 * time still left. A subscription deactivation, or any status change other than to Paused, stops
 * both timers. The class subscribes itself to the aggregator in its constructor.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using MediatR;
using Calvelix.AntivirusService.Features.RealtimeProtection.Commands;
using Calvelix.AntivirusService.Features.RealtimeProtection.Events;
using Calvelix.AntivirusService.Features.RealtimeProtection.Options;
using Calvelix.AntivirusService.Features.Subscription.Events;
using Calvelix.AntivirusService.Contracts.RealtimeProtection.Models;
using Calvelix.Messaging;
using Calvelix.Utilities;
using Calvelix.Utilities.Common.Commands.Results;
using Calvelix.Utilities.Scheduling;

namespace Calvelix.AntivirusService.Features.RealtimeProtection.ProcessManagers;

public class RealtimeProtectionResumeManager : IHandle<RealtimeProtectionChanged>, IHandle<RealtimeProtectionPaused>, IHandle<RealtimeProtectionPauseExtended>, IHandle<AntivirusSubscriptionDeactivated>
{
    private readonly ISender _requestSender;
    /// <summary>
    /// The two schedulers are injected separately, so the reminder and the resume can be timed and
    /// stopped independently.
    /// </summary>
    private readonly IScheduler _unpauseReminderScheduler;
    private readonly IScheduler _unpauseScheduler;
    private readonly IEventAggregator _eventAggregator;
    private readonly RealtimeProtectionOptions _options;

    public RealtimeProtectionResumeManager(
        ISender requestSender,
        IScheduler unpauseScheduler,
        IScheduler unpauseReminderScheduler,
        IEventAggregator eventAggregator,
        RealtimeProtectionOptions options)
    {
        _requestSender = requestSender;

        _unpauseScheduler = unpauseScheduler;
        _unpauseReminderScheduler = unpauseReminderScheduler;

        _eventAggregator = eventAggregator;
        _options = options;
        _eventAggregator.Subscribe(this, weakReference: false);
    }

    public Task HandleAsync(AntivirusSubscriptionDeactivated message, CancellationToken cancellationToken)
    {
        StopSchedulers();

        return Task.CompletedTask;
    }

    public Task HandleAsync(RealtimeProtectionChanged message, CancellationToken cancellationToken)
    {
        // A change to Paused is ignored so that the pause's own status change does not cancel the
        // timers scheduled for it.
        if (message.Status == RealtimeProtectionStatus.Paused)
            return Task.CompletedTask;
        
        StopSchedulers();
        
        return Task.CompletedTask;
    }
    
    public Task HandleAsync(RealtimeProtectionPaused message, CancellationToken cancellationToken)
    {
        ScheduleRealtimeProtectionStartAfter(message.PauseTime);
        return Task.CompletedTask;
    }

    public Task HandleAsync(RealtimeProtectionPauseExtended message, CancellationToken cancellationToken)
    {
        // The value is the time still left before the pending resume. For example, with 10 minutes
        // left and a 30-minute extension, both timers are rescheduled for a 40-minute pause.
        var timeAlreadyPaused = _unpauseScheduler.GetTimeUntilNextElapse();
        
        ScheduleRealtimeProtectionStartAfter(message.PauseExtendTime.Add(timeAlreadyPaused));
        return Task.CompletedTask;
    }

    private void StopSchedulers()
    {
        _unpauseScheduler.Stop();
        _unpauseReminderScheduler.Stop();
    }

    private void ScheduleRealtimeProtectionStartAfter(TimeSpan pauseTime)
    {
        var reminderInterval = _options.ResumeReminderInterval;
        // Example: a 30-minute pause with a 5-minute reminder interval puts the reminder at 25
        // minutes.
        var remindTimeBeforeResume = pauseTime.Add(-reminderInterval);
        // If the interval is as long as the pause or longer (a 3-minute pause with a 5-minute
        // interval gives -2 minutes, and an equal one gives zero), the reminder fires at the same
        // time as the resume.
        remindTimeBeforeResume = remindTimeBeforeResume > TimeSpan.Zero ? remindTimeBeforeResume : pauseTime;
        
        _unpauseReminderScheduler.ExecuteAfter(remindTimeBeforeResume, async () => await RemindRealtimeWillResume(reminderInterval));
        _unpauseScheduler.ExecuteAfter(pauseTime, TurnOnRealtimeProtection);
    }

    private async Task TurnOnRealtimeProtection()
    {
        // If the command fails, nothing is published and no retry is scheduled, so protection
        // stays off until something else turns it on.
        var result = await _requestSender.Send<CommandResult>(new TurnOnRealtimeProtectionCommand());
        
        if (result.Failed)
            return;

        await _eventAggregator.PublishAsync(new RealtimeProtectionResumed());
    }

    /// <summary>
    /// The event carries the configured reminder interval as the time remaining.
    /// </summary>
    private async Task RemindRealtimeWillResume(TimeSpan resumingIn)
    {
        var @event = new RealtimeResumingSoon
        {
            ResumingIn = resumingIn
        };

        await _eventAggregator.PublishAsync(@event);
    }
}
