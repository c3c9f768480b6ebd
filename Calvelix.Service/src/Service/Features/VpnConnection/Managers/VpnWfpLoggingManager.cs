/*
 * Dumps the Windows Filtering Platform filters to the configured log file when a connection
 * attempt fails with the WireGuard ping-after-connection error code, so the filter state at the
 * time of failure can be inspected. Every other failure code is ignored.
 */
using System.Threading;
using System.Threading.Tasks;

using NLog;

using Calvelix.Infrastructure.Networking.NetworkCommands;
using Calvelix.Messaging;
using Calvelix.Service.Features.VpnConnection.Events;
using Calvelix.Service.Features.VpnConnection.Options;
using Calvelix.ServiceContracts.VPN.Errors;

namespace Calvelix.Service.Features.VpnConnection.Managers;

public class VpnWfpLoggingManager : IHandle<VpnConnectionAttemptFailed>
{
    private static readonly Logger _logger = LogManager.GetCurrentClassLogger();

    private readonly INetshWrapper _netshWrapper;
    private readonly WfpLogOptions _options;

    public VpnWfpLoggingManager(INetshWrapper netshWrapper, IEventAggregator eventAggregator, WfpLogOptions options)
    {
        _netshWrapper = netshWrapper;
        _options = options;

        eventAggregator.Subscribe(this, true);
    }

    public async Task HandleAsync(VpnConnectionAttemptFailed message, CancellationToken cancellationToken)
    {
        if (message.ErrorCode != VpnErrors.Wireguard.PingAfterConnectionFailed)
        {
            return;
        }

        // The outcome is only written to the log at info level and is not acted on further.
        var result = await _netshWrapper.LogWfpFilters(_options.LogFilePath);
        _logger.Info($"WFP filter logging {(result.IsSuccess ? "finished" : "failed")}.");
    }
}
