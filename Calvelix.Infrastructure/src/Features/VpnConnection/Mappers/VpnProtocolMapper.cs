using Contract = Calvelix.ServiceContracts.VPN.Models;

namespace Calvelix.Infrastructure.Features.VpnConnection.Mappers;

public static class VpnProtocolMapper
{
    public static Contract.VpnProtocol Map(Domain.VPN.VpnProtocol protocol) =>
        EnumMapper.MapByName(protocol, default(Contract.VpnProtocol));
}
