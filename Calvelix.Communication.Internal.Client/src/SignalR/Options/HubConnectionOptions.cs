/*
 * Names the service a hub connection belongs to. The service name is required at construction.
 */
namespace Calvelix.Communication.Internal.Client.SignalR.Options;

public record HubConnectionOptions
{
    public required string ServiceName { get; init; }
}
