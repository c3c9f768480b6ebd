/*
 * Lets another process ask this one to exit. Start opens or creates a system-wide named auto-reset
 * event and registers a thread-pool wait on it. Each time the event is signaled, an
 * ApplicationShutdownRequested message with reason Diagnostics is published on the UI thread.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using NLog;
using Calvelix.Common.Shutdown.Messages;
using Calvelix.Common.Shutdown.Models;
using Calvelix.Utilities;

namespace Calvelix.Common.Shutdown.Notifiers;

public class ExternalShutdownRequestNotifier
{
    private const string UniqShutdownEventName = $@"Calvelix.calvelix.com : ab7df9eb-2752-4664-a73c-5849060c687b";
    private static readonly ILogger _logger = LogManager.GetCurrentClassLogger();
    private readonly IEventAggregator _eventAggregator;

    public ExternalShutdownRequestNotifier(IEventAggregator eventAggregator)
    {
        _eventAggregator = eventAggregator;
    }

    public void Start()
    {
        try
        {
            // If creating or opening the named event fails, the failure is only logged, and the
            // application keeps running without external shutdown requests.
            var signaledByOthers = new EventWaitHandle(false, EventResetMode.AutoReset, UniqShutdownEventName);

            StartListeningEvent(signaledByOthers, NotifyApplicationShutdownRequest);
        }
        catch (Exception e)
        {
            // User don't need to know about it, log and continue
            _logger.Warn(e);
        }
    }

    private static void StartListeningEvent(EventWaitHandle eventWaitHandle, Func<Task> action)
    {
        // Event should never disappear from lifetime scope
        // ReSharper disable once ConvertClosureToMethodGroup
        ThreadPool.RegisterWaitForSingleObject(eventWaitHandle, (o, b) => action().Forget(), null, -1, false);
    }

    private async Task NotifyApplicationShutdownRequest()
    {
        await _eventAggregator.PublishOnUIThreadAsync(new ApplicationShutdownRequested
        {
            Reason = ShutdownReason.Diagnostics
        });
    }
}
