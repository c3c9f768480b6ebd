/*
 * Immutable holder for a connection URL, set once through the constructor and exposed read-only.
 */
namespace Calvelix.Infrastructure.Communication.SignalR.Options
{
    public class ConnectionOptions
    {
        private readonly string _connectionUrl;

        public ConnectionOptions(string connectionUrl)
        {
            _connectionUrl = connectionUrl;
        }

        public string ConnectionUrl => _connectionUrl;
    }
}
