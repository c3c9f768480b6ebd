/*
 * An awaitable callback that takes one argument; T is contravariant, so a handler for a base type
 * fits a derived type.
 */
namespace Calvelix.Service.Features.VpnConnection.Callbacks
{
    public delegate Task ProtocolCallback<in T>(T args);
}
