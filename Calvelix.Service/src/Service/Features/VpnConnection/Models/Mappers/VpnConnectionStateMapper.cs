/*
 * Converts the service-side connection state into the contract model, nesting the identifying
 * fields in a details object.
 */
using Calvelix.ServiceContracts.VpnConnection.Models;

namespace Calvelix.Service.Features.VpnConnection.Models.Mappers;

public static class VpnConnectionStateMapper
{
    /// <summary>
    /// The unqualified parameter type resolves to the service's own Models type. The return type is
    /// written out in full to select the contract type of the same name.
    /// </summary>
    public static ServiceContracts.VpnConnection.Models.VpnConnectionState Map(this VpnConnectionState state)
    {
        return new ServiceContracts.VpnConnection.Models.VpnConnectionState
        {
            VpnState = state.VpnState,
            PauseState = state.PauseState,
            ConnectionDetails = new VpnConnectionDetails
            {
                ConnectionId = state.ConnectionId,
                Location = state.Location,
                Protocol = state.Protocol,
                ConnectionDuration = state.ConnectionDuration,
            },
        };
    }
}
