using Calvelix.Service.Features.VpnConnection.Common;
using Calvelix.Service.Features.VpnConnection.Contexts;
using Calvelix.Service.Features.VpnConnection.Models;
using Calvelix.Service.Features.VpnConnection.OpenVpn.Constants;
using Calvelix.Service.Features.VpnConnection.OpenVpn.Managers;
using Calvelix.Service.Features.VpnConnection.OpenVpn.Providers;
using Calvelix.Service.VPN.OpenVPN;
using Calvelix.ServiceContracts.VPN.Models;
using Calvelix.ServiceContracts.VPN.OpenVPN.Models;
using Calvelix.Utilities.FileSystem;

namespace Calvelix.Service.Features.VpnConnection.OpenVpn.Protocols;

public class OpenVpnLocationStrategy : OpenVpnProtocolStrategyBase
{
    private readonly VpnConnectRequest _request;
    private readonly IServiceCredentialsProvider _serviceCredentialsProvider;
    private readonly IVpnConnectionContext _context;

    public OpenVpnLocationStrategy(
        IVpnConnectionContext context,
        IOpenVpnConfig openVpnConfig,
        IFileSystemService fileSystemService,
        IOpenVpnConnectionManager openVpnConnectionManager,
        INetworkChecker networkChecker,
        IServiceCredentialsProvider serviceCredentialsProvider,
        VpnConnectRequest request,
        VpnProtocol protocol)
        : base(context, openVpnConfig, fileSystemService, openVpnConnectionManager, networkChecker, protocol)
    {
        _request = request;
        _serviceCredentialsProvider = serviceCredentialsProvider;
        _context = context;
    }

    protected override async Task<OpenVpnEntry> CreateOpenVpnEntry()
    {
        // Only OpenVpnTcp takes a TCP port; every other protocol gets a UDP port, matching
        // GetProtocol.
        var port = Protocol == VpnProtocol.OpenVpnTcp ? GetTcpPort() : GetUdpPort();
        var serviceCredentials = await _serviceCredentialsProvider.GetServiceCredentials(_request.Location.Type, _request.SubscriptionState.UserId);
        return new OpenVpnEntry
        {
            UserName = serviceCredentials.Username,
            Password = serviceCredentials.Password,
            Host = _request.Location.IpAddress,
            Protocol = GetProtocol(),
            Port = port,
            Tag = _request.Location,
            DnsHosts = _request.DnsHosts.ToList(),
            TlsType = GetTlsType(),
        };
    }

    private int GetTcpPort()
    {
        var enabled = _request.RestrictedModeState.IsAllOpenVpnPortAlternativesBlocked;
        // With no count recorded for this protocol, the attempt is treated as the first.
        var attemptCount = _context.ProtocolAttemptCounts.GetValueOrDefault(Protocol, 1);
        return _request.Location.Type switch
        {
            LocationType.Obfuscated when attemptCount == 1 && !enabled => OpenVpnPortConstants.OpenVpnTcpAlternative1,
            LocationType.Obfuscated when attemptCount == 2 && !enabled => OpenVpnPortConstants.OpenVpnTcpAlternative2,
            _ => GetTlsType() switch
            {
                TlsType.Crypt => OpenVpnPortConstants.OpenVpnTcpCrypt,
                _ => OpenVpnPortConstants.OpenVpnTcp,
            },
        };
    }

    private int GetUdpPort()
    {
        return GetTlsType() switch
        {
            TlsType.Crypt => OpenVpnPortConstants.OpenVpnUdpCrypt,
            _ => OpenVpnPortConstants.OpenVpnUdp,
        };
    }

    private TlsType GetTlsType()
    {
        return _request.Location.Type switch
        {
            LocationType.Obfuscated => TlsType.Auth,
            _ => TlsType.Crypt
        };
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
