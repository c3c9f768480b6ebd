/*
 * Applies the crash-reporting preference to the crash reporter in two places. At app start it
 * reads the stored setting and applies it. After that, each change message's value is passed
 * straight through.
 */
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using Calvelix.Domain.Application.Events;
using Calvelix.Domain.Settings;
using Calvelix.Domain.Settings.Events;
using Calvelix.Utilities.Windows.Analytics;

namespace Calvelix.Analytics;

public class CrashReportingConfigurationManager : IHandle<CrashReportingChanged>, IHandle<AppStarting>
{
    private readonly ICrashReportingConfigurator _crashReportingConfigurator;
    private readonly ISettingsStorage _settingsStorage;

    public CrashReportingConfigurationManager(ICrashReportingConfigurator crashReporter, ISettingsStorage settingsStorage)
    {
        _crashReportingConfigurator = crashReporter;
        _settingsStorage = settingsStorage;
    }

    public async Task HandleAsync(AppStarting message, CancellationToken cancellationToken)
    {
        var isOn = await _settingsStorage.GetSendCrashReports();
        await _crashReportingConfigurator.ConfigureCrashesReporting(isOn);
    }

    public async Task HandleAsync(CrashReportingChanged message, CancellationToken cancellationToken)
    {
        // The message's value is used as given, and settings storage is not reread here.
        await _crashReportingConfigurator.ConfigureCrashesReporting(message.IsOn);
    }
}
