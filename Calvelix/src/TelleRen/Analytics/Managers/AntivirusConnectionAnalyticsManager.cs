/*
 * Turns antivirus service connection events from the event aggregator into analytics errors and
 * events. Each recorded event carries the status of the Windows service named in
 * AntivirusServiceStartUpMonitorOptions, looked up through IWindowsServiceProvider, or "Missing"
 * when no such service is found. Start failures are dropped when the service does not exist,
 * restart failures are always recorded, and availability changes are recorded only when the
 * service becomes unavailable. All handlers finish synchronously and return a completed task.
 */
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using Calvelix.Domain.Antivirus.Events;
using Calvelix.Infrastructure.Antivirus.Setup.Options;
using Calvelix.Utilities.OperatingSystem;
using Calvelix.Utilities.Windows.Analytics;

namespace TelleRen.Analytics.Managers;

public class AntivirusConnectionAnalyticsManager : IHandle<AntivirusConnectionStartFailed>, IHandle<AntivirusConnectionRestartFailed>, IHandle<AntivirusServiceAvailabilityChanged>
{
    private readonly IAnalyticsLogger _analyticsLogger;
    private readonly IWindowsServiceProvider _serviceProvider;
    private readonly AntivirusServiceStartUpMonitorOptions _antivirusServiceStartUpMonitorOptions;

    public AntivirusConnectionAnalyticsManager(
        IAnalyticsLogger analyticsLogger,
        IWindowsServiceProvider serviceProvider,
        AntivirusServiceStartUpMonitorOptions antivirusServiceStartUpMonitorOptions)
    {
        _analyticsLogger = analyticsLogger;
        _serviceProvider = serviceProvider;
        _antivirusServiceStartUpMonitorOptions = antivirusServiceStartUpMonitorOptions;
    }

    public Task HandleAsync(AntivirusConnectionRestartFailed message, CancellationToken cancellationToken)
    {
        _analyticsLogger.Error(message.Exception);
        _analyticsLogger.Event("Av_Common_ServiceConnectionRestartFailed", GetEventProperties());

        return Task.CompletedTask;
    }

    public Task HandleAsync(AntivirusConnectionStartFailed message, CancellationToken cancellationToken)
    {
        // A failed start with no installed service is not reported, so machines without the
        // service produce no start-failure errors.
        if (!ServiceExists())
        {
            return Task.CompletedTask;
        }

        _analyticsLogger.Error(message.Exception);
        _analyticsLogger.Event("Av_Common_ServiceConnectionStartFailed", GetEventProperties());

        return Task.CompletedTask;
    }

    public Task HandleAsync(AntivirusServiceAvailabilityChanged message, CancellationToken cancellationToken)
    {
        // Only the change to unavailable is reported; becoming available again raises no event.
        if (message.IsAvailable)
        {
            return Task.CompletedTask;
        }

        _analyticsLogger.Event("Av_Common_ServiceDisconnected", GetEventProperties());
        return Task.CompletedTask;
    }

    private PropertyDictionary GetEventProperties()
    {
        return new PropertyDictionary
        {
            { "AvServiceStatus", GetServiceStatus() }
        };
    }

    private bool ServiceExists()
    {
        return _serviceProvider.GetService(_antivirusServiceStartUpMonitorOptions.ServiceName) != null;
    }

    private string GetServiceStatus()
    {
        // Looks the service up again instead of reusing ServiceExists, so the status reflects the
        // moment of this call; for a null service the null-conditional chain yields null and ??
        // turns it into "Missing".
        return _serviceProvider.GetService(_antivirusServiceStartUpMonitorOptions.ServiceName)?.Status.ToString() ?? "Missing";
    }
}
