/*
 * Sends analytics only for failures in antivirus setup, both for a whole run and for individual
 * steps; successful messages return without logging anything. A failed run reports its setup
 * reason and last executed step. A failed step reports its step name and exception message,
 * falling back to "None". When an exception object is present, it is also logged as an error.
 */
using Caliburn.Micro;
using Calvelix.Utilities.Windows.Analytics;
using System.Threading;
using System.Threading.Tasks;
using Calvelix.Domain.Antivirus.Events.Setup;

namespace TelleRen.Setup.Managers;

public class AntivirusSetupAnalyticsManager : IHandle<AntivirusSetupStepFinished>, IHandle<AntivirusSetupFinished>
{
    private readonly IAnalyticsLogger _analyticsLogger;

    public AntivirusSetupAnalyticsManager(IAnalyticsLogger analyticsLogger)
    {
        _analyticsLogger = analyticsLogger;
    }

    public Task HandleAsync(AntivirusSetupFinished message, CancellationToken cancellationToken)
    {
        if (message.WasSuccess)
        {
            return Task.CompletedTask;
        }
        
        // Enum values are sent as their names, so renaming an enum member changes the reported
        // value.
        _analyticsLogger.Event("Av_Setup_Failed", new PropertyDictionary()
        {
            {"SetupReason", message.SetupReason.ToString()}, 
            {"LastStepExecuted",  message.LastStepExecuted.ToString() }
        });
        
        return Task.CompletedTask;
    }

    public Task HandleAsync(AntivirusSetupStepFinished message, CancellationToken cancellationToken)
    {
        if (message.WasSuccess)
        {
            return Task.CompletedTask;
        }

        _analyticsLogger.Event("Av_Setup_StepFailed", new PropertyDictionary()
        {
            {"Step", message.Step.ToString()},
            {"ExceptionMessage", message.Exception?.Message ?? "None"}
        });
        
        // A step can fail without an exception; then only the event with "None" is logged.
        if (message.Exception != null)
        {
            _analyticsLogger.Error(message.Exception);
        }
        
        return Task.CompletedTask;
    }
}
