/*
 * Reports named-pipe authentication problems to an analytics logger, using the inner exception
 * when there is one and tagging each error with the pipe name. Pipe-creation failures are counted
 * across all threads, and only the first three are logged. Authentication failures are logged on
 * every call, and timeouts are recorded as a named event.
 */
using Calvelix.Communication.Internal.Server.NamedPipes.Authentication;
using Calvelix.Communication.Internal.Server.NamedPipes.Authentication.Exceptions;
using Calvelix.Utilities.Windows.Analytics;

namespace Calvelix.Service.Notifiers;

public class AppCenterAuthenticationNotifier : IAuthenticationNotifier
{
    private const int MaxPipeCreationErrors = 3;
    private readonly IAnalyticsLogger _analyticsLogger;
    private int _pipeCreationsFailedCount;

    public AppCenterAuthenticationNotifier(IAnalyticsLogger analyticsLogger)
    {
        _analyticsLogger = analyticsLogger;
    }

    public Task OnPipeCreationFailed(string pipeName, PipeCreationException exception)
    {
        // Interlocked keeps the count correct when failures arrive concurrently. For example, the
        // third call sees 3 and logs, while the fourth sees 4 and returns. Nothing in this class
        // resets the counter.
        int pipeCreationsFailedCount = Interlocked.Increment(ref _pipeCreationsFailedCount);
        if (pipeCreationsFailedCount > MaxPipeCreationErrors)
        {
            return Task.CompletedTask;
        }

        Exception ex = exception.InnerException ?? exception;

        _analyticsLogger.Error(ex, new Dictionary<string, string>
        {
            { "Pipe name", pipeName }
        });

        return Task.CompletedTask;
    }

    public Task OnAuthenticationFailed(string pipeName, AuthenticationException exception)
    {
        Exception ex = exception.InnerException ?? exception;

        _analyticsLogger.Error(ex, new Dictionary<string, string>
        {
            { "Pipe name", pipeName }
        });

        return Task.CompletedTask;
    }

    public Task OnAuthenticationTimeout()
    {
        _analyticsLogger.Event("BackgroundServiceAuthenticationTimeout");
        return Task.CompletedTask;
    }
}
