/*
 * Event carrying the new default gateway as an unvalidated string.
 */
namespace Calvelix.Domain.Network.Events;

public class DefaultGatewayChanged
{
    public DefaultGatewayChanged(string defaultGateway)
    {
        DefaultGateway = defaultGateway;
    }

    public string DefaultGateway { get; }
}
