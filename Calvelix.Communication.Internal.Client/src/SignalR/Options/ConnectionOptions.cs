/*
 * Holds the URL a connection is opened against.
 */
namespace Calvelix.Communication.Internal.Client.SignalR.Options;

public class ConnectionOptions
{
    public ConnectionOptions(string connectionUrl)
    {
        ConnectionUrl = connectionUrl;
    }

    public string ConnectionUrl { get; }
}
