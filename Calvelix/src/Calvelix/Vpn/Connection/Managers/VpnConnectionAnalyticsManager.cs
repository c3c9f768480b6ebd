/*
 * Turns each VpnErrorOccurred message into two analytics records. One is a non-interactive event
 * carrying the error code and message. The other is a logged Vpn_Connection_Error event with
 * protocol, message, Windows version and location name.
 */
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using Calvelix.Domain.Analytics;
using Calvelix.Domain.VPN.Events;
using Calvelix.Utilities;
using Calvelix.Utilities.OperatingSystem;
using Calvelix.Utilities.Windows.Analytics;
using IAnalyticsLogger = Calvelix.Utilities.Windows.Analytics.IAnalyticsLogger;

namespace Calvelix.Vpn.Connection.Managers;

public class VpnConnectionAnalyticsManager : IHandle<VpnErrorOccurred>
{
    private readonly IAnalyticsController _analyticsController;
    private readonly IAnalyticsLogger _analyticsLogger;
    private readonly IWindowsVersionProvider _windowsVersionProvider;

    public VpnConnectionAnalyticsManager(IAnalyticsController analyticsController, IAnalyticsLogger analyticsLogger, IWindowsVersionProvider windowsVersionProvider)
    {
        _analyticsController = analyticsController;
        _analyticsLogger = analyticsLogger;
        _windowsVersionProvider = windowsVersionProvider;
    }

    public Task HandleAsync(VpnErrorOccurred message, CancellationToken cancellationToken)
    {
        // Fire-and-forget, so the handler neither waits for nor observes the result of sending.
        _analyticsController.TriggerNonInteractiveEvent("VpnErrorOccurred", $"{message.ErrorCode}: {message.ErrorMessage}").Forget();

        // When the message has no location, the Location property is logged as an empty string.
        var connectionName = message.Location.HasValue ? message.Location!.Value.ConnectionName : string.Empty;
        _analyticsLogger.Event("Vpn_Connection_Error", new PropertyDictionary
        {
            { "Protocol", message.VpnProtocol.ToString() },
            { "Message", message.ErrorMessage },
            { "OS", _windowsVersionProvider.GetCurrentWindowsVersion() },
            { "Location", connectionName },
        });

        // All work is started synchronously, so a completed task is returned.
        return Task.CompletedTask;
    }
}
