/*
 * Turns the service's internal post-quantum state event into the contract event of the same name,
 * building a new contract object that carries only the secure-enabled flag.
 */
namespace Calvelix.Service.Features.VpnConnection.Events.Mappers;

public class PostQuantumStateChangedMapper
    : VpnEventMapper<PostQuantumStateChanged, ServiceContracts.VpnConnection.Events.PostQuantumStateChanged>
{
    protected override ServiceContracts.VpnConnection.Events.PostQuantumStateChanged MapInternal(
        PostQuantumStateChanged @event)
    {
        return new ServiceContracts.VpnConnection.Events.PostQuantumStateChanged
        {
            IsPostQuantumSecureEnabled = @event.IsPostQuantumSecureEnabled
        };
    }
}
