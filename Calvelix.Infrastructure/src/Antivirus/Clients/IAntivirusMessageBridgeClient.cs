/*
 * Delivers antivirus bridge messages to subscribers as untyped object payloads.
 */
namespace Calvelix.Infrastructure.Antivirus.Clients;

public interface IAntivirusMessageBridgeClient
{
    event EventHandler<object> MessagePublished;
}
