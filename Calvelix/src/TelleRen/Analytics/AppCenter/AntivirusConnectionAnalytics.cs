/*
 * Turns antivirus connection and service-availability events into analytics. Failures log the
 * exception and a named event, and every event carries the Windows service's status as read at
 * logging time. Start failures are dropped when the service lookup finds nothing, restart failures
 * are always logged, and availability changes are logged only when the service becomes
 * unavailable.
 */
using Caliburn.Micro;
using Calvelix.Domain.Antivirus.Events;
using Calvelix.Infrastructure.Antivirus.Setup.Options;
using Calvelix.Utilities.OperatingSystem;
using Calvelix.Utilities.Windows.Analytics;

namespace TelleRen.Analytics.AppCenter;

public class AntivirusConnectionAnalytics :
    IHandle<AntivirusConnectionStartFailed>,
    IHandle<AntivirusConnectionRestartFailed>,
    IHandle<AntivirusServiceAvailabilityChanged>
{
    private readonly IAnalyticsLogger _analyticsLogger;
    private readonly IWindowsServiceProvider _serviceProvider;
    private readonly AntivirusServiceOptions _antivirusServiceOptions;

    public AntivirusConnectionAnalytics(
        IAnalyticsLogger analyticsLogger,
        IWindowsServiceProvider serviceProvider,
        AntivirusServiceOptions antivirusServiceOptions)
    {
        _analyticsLogger = analyticsLogger;
        _serviceProvider = serviceProvider;
        _antivirusServiceOptions = antivirusServiceOptions;
    }

    public Task HandleAsync(AntivirusConnectionStartFailed message, CancellationToken cancellationToken)
    {
        // When the service lookup returns null, the start failure is not logged at all, neither as
        // an error nor as an event.
        if (!ServiceExists())
        {
            return Task.CompletedTask;
        }

        _analyticsLogger.Error(message.Exception);
        _analyticsLogger.Event(AnalyticsEvents.ServiceConnectionStartFailed, GetEventProperties());
        return Task.CompletedTask;
    }

    public Task HandleAsync(AntivirusConnectionRestartFailed message, CancellationToken cancellationToken)
    {
        _analyticsLogger.Error(message.Exception);
        _analyticsLogger.Event(AnalyticsEvents.ServiceConnectionRestartFailed, GetEventProperties());
        return Task.CompletedTask;
    }

    public Task HandleAsync(AntivirusServiceAvailabilityChanged message, CancellationToken cancellationToken)
    {
        // Only transitions to unavailable are logged; becoming available records nothing.
        if (message.IsAvailable)
        {
            return Task.CompletedTask;
        }

        _analyticsLogger.Event(AnalyticsEvents.ServiceDisconnected, GetEventProperties());
        return Task.CompletedTask;
    }

    /// <summary>
    /// Queries the service on every call, so the status reflects the moment of logging rather than
    /// any earlier state.
    /// </summary>
    private PropertyDictionary GetEventProperties()
    {
        PropertyDictionary propertyDictionary = new PropertyDictionary();
        propertyDictionary.Add("AvServiceStatus", GetServiceStatus());
        return propertyDictionary;
    }

    private bool ServiceExists()
    {
        return _serviceProvider.GetService(_antivirusServiceOptions.ServiceName) != null;
    }

    private string GetServiceStatus()
    {
        // A missing service yields the text Missing; otherwise the property holds the ToString
        // name of the service's Status value.
        return _serviceProvider.GetService(_antivirusServiceOptions.ServiceName)?.Status.ToString() ?? "Missing";
    }
}
