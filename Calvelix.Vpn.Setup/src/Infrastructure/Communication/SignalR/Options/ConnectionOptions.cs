namespace Calvelix.Infrastructure.Communication.SignalR.Options
{
    /// <summary>
    /// Represents connection specific options.
    /// </summary>
    public class ConnectionOptions
    {
        private readonly string connectionUrl;

        /// <summary>
        /// Initializes a new instance of the <see cref="ConnectionOptions"/> class.
        /// </summary>
        /// <param name="connectionUrl">Target URL to connect to.</param>
        public ConnectionOptions(string connectionUrl)
        {
            // The URL is stored as given. Nothing here checks it for null or validates its format.
            this.connectionUrl = connectionUrl;
        }

        /// <summary>
        /// Gets a target URL to connect to.
        /// </summary>
        public string ConnectionUrl => connectionUrl;
    }
}
