using Contract = Calvelix.ServiceContracts.VpnConnection.Models;

namespace Calvelix.Infrastructure.Features.VpnConnection.Mappers;

public static class ConnectionChangeIntentMapper
{
    public static Contract.ConnectionChangeIntent Map(Domain.Analytics.EventsParameters.VpnEvents.ConnectionChangeIntent intent) =>
        EnumMapper.MapByName(intent, Contract.ConnectionChangeIntent.Unknown);
}
