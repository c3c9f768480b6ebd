/*
 * Builds the OpenVPN entry for a manual connection only from the username, password, host, port
 * and location in the request, with no credential lookup. The entry is returned as an already
 * completed task. TLS type is fixed to Auth, and no DNS hosts are set.
 */
using Calvelix.Service.Features.VpnConnection.Common;
using Calvelix.Service.Features.VpnConnection.Models;
using Calvelix.Service.Features.VpnConnection.OpenVpn.Managers;
using Calvelix.Service.VPN.OpenVPN;
using Calvelix.ServiceContracts.VPN.Models;
using Calvelix.ServiceContracts.VPN.OpenVPN.Models;
using Calvelix.Utilities.FileSystem;
using Calvelix.Service.Features.VpnConnection.Contexts;

namespace Calvelix.Service.Features.VpnConnection.OpenVpn.Protocols;

public class OpenVpnManualLocationStrategy : OpenVpnProtocolStrategyBase
{
    private readonly VpnConnectManuallyRequest _request;

    public OpenVpnManualLocationStrategy(
        IVpnConnectionContext context,
        IOpenVpnConfig openVpnConfig,
        IFileSystemService fileSystemService,
        IOpenVpnConnectionManager openVpnConnectionManager,
        INetworkChecker networkChecker,
        VpnConnectManuallyRequest request,
        VpnProtocol protocol)
        : base(context, openVpnConfig, fileSystemService, openVpnConnectionManager, networkChecker, protocol)
    {
        _request = request;
    }

    protected override Task<OpenVpnEntry> CreateOpenVpnEntry()
    {
        // A missing port becomes 0 through GetValueOrDefault. No port is derived from the protocol
        // as the location strategy does.
        return Task.FromResult(new OpenVpnEntry
        {
            UserName = _request.Username,
            Password = _request.Password,
            Host = _request.Host,
            Protocol = GetProtocol(),
            Port = _request.Port.GetValueOrDefault(),
            Tag = _request.Location,
            TlsType = TlsType.Auth,
        });
    }

    /// <summary>
    /// OpenVpnTcp maps to "TCP" and anything else to "UDP".
    /// </summary>
    private string GetProtocol()
    {
        return Protocol switch
        {
            VpnProtocol.OpenVpnTcp => "TCP",
            _ => "UDP",
        };
    }
}
