/*
 * Connects to the scanning service, then either reports that a scan is already running or notifies
 * the user and starts a custom scan of the given paths.
 */
using TelleRen.ContextMenu.Commands.Services;
using System;
using System.Threading.Tasks;

namespace TelleRen.ContextMenu.Commands.CommandHandler;
public class ScanCommandHandler
{
    private static readonly NLog.ILogger _logger = NLog.LogManager.GetCurrentClassLogger();
    private readonly INotifier _notifier;
    private readonly IAntivirusScanClient _scanClient;
    private readonly IAntivirusHubConnection _hubConnection;

    public ScanCommandHandler(INotifier notifier, IAntivirusScanClient scanClient, IAntivirusHubConnection hubConnection)
    {
        _notifier = notifier;
        _scanClient = scanClient;
        _hubConnection = hubConnection;
    }

    public async Task HandleCommand(string[] paths)
    {
        try
        {
            // The connection must be open before the scan-client calls, which travel over it.
            await _hubConnection.StartConnection();

            var isScanning = await _scanClient.IsScanning();
            if (isScanning)
            {
                _notifier.NotifyScanIsInProgress();
                return;
            }

            _notifier.NotifyScanStarting();
            await _scanClient.StartCustomScan(paths);
        }
        catch (Exception ex)
        {
            // Failures while connecting, checking or starting all land here; the user is notified
            // and nothing is rethrown.
            _notifier.NotifyScanFailed();
            _logger.Error(ex, "Failed to start scan.");
        }
    }
}
