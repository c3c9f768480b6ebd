/*
 * Declares a single MessagePublished event whose payload is an untyped object.
 */
namespace Calvelix.Infrastructure.ApplicationCommunication.Clients;

public interface IVpnMessageBridgeClient
{
    event EventHandler<object> MessagePublished;
}
