/*
 * Reports named-pipe failures to analytics. It logs the inner exception when there is one, so the
 * underlying cause is recorded, and tags it with the pipe name. Pipe creation failures are capped
 * at a few reports per instance, while every authentication failure is reported.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Calvelix.Communication.Internal.Server.NamedPipes.Authentication;
using Calvelix.Utilities.Windows.Analytics;
using Calvelix.Communication.Internal.Server.NamedPipes.Authentication.Exceptions;

namespace Calvelix.Service.Notifiers;

public class AnalyticsAuthenticationNotifier : IAuthenticationNotifier
{
    /// <summary>
    /// Only the first three pipe creation failures are sent; the fourth and later ones are dropped.
    /// </summary>
    private const int MaxPipeCreationErrors = 3;

    private readonly IAnalyticsLogger _analyticsLogger;

    private int _pipeCreationsFailedCount;
    
    public AnalyticsAuthenticationNotifier(IAnalyticsLogger analyticsLogger)
    {
        _analyticsLogger = analyticsLogger;
    }
    
    public Task OnPipeCreationFailed(string pipeName, PipeCreationException exception)
    {
        // Interlocked keeps the count exact when failures arrive on several threads. The counter
        // never resets, so the cap lasts for the object's lifetime.
        var count = Interlocked.Increment(ref _pipeCreationsFailedCount);

        if (count > MaxPipeCreationErrors)
        {
            return Task.CompletedTask;
        }
        
        var innerException = exception.InnerException ?? exception;
        
        _analyticsLogger.Error(innerException, new Dictionary<string, string>
        {
            { "Pipe name", pipeName }
        });

        return Task.CompletedTask;
    }

    public Task OnAuthenticationFailed(string pipeName, AuthenticationException exception)
    {
        var innerException = exception.InnerException ?? exception;

        _analyticsLogger.Error(innerException, new Dictionary<string, string>
        {
            { "Pipe name", pipeName }
        });

        return Task.CompletedTask;
    }
}
