/*
 * Logs failed antivirus setup steps and failed overall setups as analytics events, and ignores
 * successes.
 */
using Caliburn.Micro;
using Calvelix.Domain.Antivirus.Events.Setup;
using Calvelix.Domain.Antivirus.Setup.Models;
using Calvelix.Utilities.Windows.Analytics;

namespace TelleRen.Analytics.AppCenter;

public class AntivirusSetupAnalyticsManager :
    IHandle<AntivirusSetupStepFinished>,
    IHandle<AntivirusSetupFinished>
{
    private readonly IAnalyticsLogger _analyticsLogger;

    public AntivirusSetupAnalyticsManager(IAnalyticsLogger analyticsLogger)
    {
        _analyticsLogger = analyticsLogger;
    }

    public Task HandleAsync(AntivirusSetupStepFinished message, CancellationToken cancellationToken)
    {
        if (message.WasSuccess)
        {
            return Task.CompletedTask;
        }

        // The event is logged even when there is no exception, in which case ExceptionMessage
        // holds None. The exception itself is logged separately, and only when it is present.
        _analyticsLogger.Event(
            AnalyticsEvents.SetupStepFailed,
            new PropertyDictionary
            {
                { "Step", message.Step.ToString() },
                { "ExceptionMessage", message.Exception?.Message ?? "None" }
            });

        if (message.Exception != null)
        {
            _analyticsLogger.Error(message.Exception);
        }

        return Task.CompletedTask;
    }

    public Task HandleAsync(AntivirusSetupFinished message, CancellationToken cancellationToken)
    {
        if (message.WasSuccess)
        {
            return Task.CompletedTask;
        }

        // IsUpdate is true for any SetupReason other than Install. A failed first install
        // therefore gives False, and every other reason gives True.
        _analyticsLogger.Event(
            AnalyticsEvents.SetupFailed,
            new PropertyDictionary
            {
                { "IsUpdate", (message.SetupReason != SetupReason.Install).ToString() }
            });

        return Task.CompletedTask;
    }
}
