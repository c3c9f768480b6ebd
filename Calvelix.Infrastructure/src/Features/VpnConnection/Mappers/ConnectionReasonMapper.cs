using Contract = Calvelix.ServiceContracts.VpnConnection.Models;

namespace Calvelix.Infrastructure.Features.VpnConnection.Mappers;

public static class ConnectionReasonMapper
{
    /// <summary>
    /// A domain reason without a same-named contract member is sent as Regular.
    /// </summary>
    public static Contract.ConnectionReason Map(Domain.VPN.ConnectionReason reason) =>
        EnumMapper.MapByName(reason, Contract.ConnectionReason.Regular);
}
