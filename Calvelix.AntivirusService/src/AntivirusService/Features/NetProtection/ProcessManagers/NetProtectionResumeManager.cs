using MediatR;
using Calvelix.AntivirusService.Features.NetProtection.Commands;
using Calvelix.AntivirusService.Features.NetProtection.Events;
using Calvelix.AntivirusService.Features.Subscription.Events;
using Calvelix.Messaging;
using Calvelix.Utilities.Scheduling;
using TelleRen.Core.Contracts.NetProtection.Options;
using NetProtectionStatus = TelleRen.Core.Contracts.NetProtection.Models.NetProtectionStatus;

namespace Calvelix.AntivirusService.Features.NetProtection.ProcessManagers;

/// <summary>
/// Runs the pause timers: a reminder shortly before the pause ends, then resumes protection; any
/// status other than paused or a deactivated subscription cancels both.
/// </summary>
public class NetProtectionResumeManager :
    IHandle<NetProtectionChanged>,
    IHandle<NetProtectionPaused>,
    IHandle<NetProtectionPauseExtended>,
    IHandle<AntivirusSubscriptionDeactivated>
{
    private readonly ISender _requestSender;
    private readonly IScheduler _resumeScheduler;
    private readonly IScheduler _resumeReminderScheduler;
    private readonly IEventAggregator _eventAggregator;
    private readonly NetProtectionOptions _options;

    public NetProtectionResumeManager(
        ISender requestSender,
        IScheduler resumeScheduler,
        IScheduler resumeReminderScheduler,
        IEventAggregator eventAggregator,
        NetProtectionOptions options)
    {
        _requestSender = requestSender;
        _resumeScheduler = resumeScheduler;
        _resumeReminderScheduler = resumeReminderScheduler;
        _eventAggregator = eventAggregator;
        _options = options;
        // Subscribed with weakReference set to false, so the aggregator keeps this instance alive
        // and it goes on handling events.
        _eventAggregator.Subscribe(this, weakReference: false);
    }

    public Task HandleAsync(AntivirusSubscriptionDeactivated message, CancellationToken cancellationToken)
    {
        // A deactivated subscription cancels both timers, whatever the current protection status.
        StopSchedulers();
        return Task.CompletedTask;
    }

    public Task HandleAsync(NetProtectionChanged message, CancellationToken cancellationToken)
    {
        // Any status other than Paused cancels the pending reminder and resume.
        if (message.Status != NetProtectionStatus.Paused)
        {
            StopSchedulers();
        }

        return Task.CompletedTask;
    }

    public Task HandleAsync(NetProtectionPaused message, CancellationToken cancellationToken)
    {
        ScheduleResumeAfter(message.PauseTime);
        return Task.CompletedTask;
    }

    /// <summary>
    /// The scanner starts the pause time again on an extension, so the timers start again too.
    /// </summary>
    public Task HandleAsync(NetProtectionPauseExtended message, CancellationToken cancellationToken)
    {
        ScheduleResumeAfter(message.ExtendTime);
        return Task.CompletedTask;
    }

    private void StopSchedulers()
    {
        _resumeScheduler.Stop();
        _resumeReminderScheduler.Stop();
    }

    private void ScheduleResumeAfter(TimeSpan pauseTime)
    {
        var reminderInterval = _options.ResumeReminderInterval;
        // The reminder fires the configured interval before the pause ends. Example: a 15 min
        // pause with a 5 min interval gives a reminder at 10 min.
        var remindAfter = pauseTime.Add(-reminderInterval);
        // A pause no longer than the interval gives zero or less. Example: a 3 min pause with a 5
        // min interval sends the reminder at 3 min, together with the resume.
        remindAfter = remindAfter > TimeSpan.Zero ? remindAfter : pauseTime;

        // ResumingIn always carries the configured interval.
        _resumeReminderScheduler.ExecuteAfter(remindAfter, () => RemindNetProtectionWillResume(reminderInterval));
        _resumeScheduler.ExecuteAfter(pauseTime, () => _requestSender.Send(new ResumeNetProtectionCommand()));
    }

    private Task RemindNetProtectionWillResume(TimeSpan resumingIn) =>
        _eventAggregator.PublishAsync(new NetProtectionResumingSoon { ResumingIn = resumingIn });
}
