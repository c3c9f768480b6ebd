/*
 * Forwards each CrashReportingChanged message's IsOn value to the App Center manager's
 * crash-reporting configuration, so the handler completes only after that configuration does.
 */
using Caliburn.Micro;
using Calvelix.Domain.Settings.Events;
using Calvelix.Utilities.Windows.Analytics.AppCenter;

namespace Calvelix.Analytics;

public class AppCenterConfigurator : IHandle<CrashReportingChanged>
{
    private readonly IAppCenterManager _appCenterManager;

    public AppCenterConfigurator(IAppCenterManager crashReporter)
    {
        _appCenterManager = crashReporter;
    }

    public async Task HandleAsync(CrashReportingChanged message, CancellationToken cancellationToken)
    {
        await _appCenterManager.ConfigureCrashesReporting(message.IsOn);
    }
}
