/*
 * Immutable holder of the URL used to open a connection, set once by the constructor.
 */
namespace Calvelix.Infrastructure.Communication.SignalR.Options {
    public class ConnectionOptions {
        public ConnectionOptions(string connectionUrl) {
            ConnectionUrl = connectionUrl;
        }

        public string ConnectionUrl { get; }
    }
}
