/*
 * Snapshot of a VPN state with an optional connection. Every constructed instance has a connection
 * except one made by the parameterless constructor, which has the default state and no connection.
 */
namespace Calvelix.Vpn
{
    public class OpenVpnStatus
    {
        readonly OpenVpnConnection connection;
        readonly OpenVpnState state;
        readonly bool hasConnectionValue;

        public OpenVpnStatus() { }

        public OpenVpnStatus(OpenVpnState state, OpenVpnConnection connection)
        {
            VerifyArgs.NotNull(connection, nameof(connection));

            this.state = state;
            this.hasConnectionValue = true;
            this.connection = connection;
        }

        public OpenVpnState State => state;

        public bool HasConnectionValue => hasConnectionValue;

        /// <summary>
        /// Throws InvalidOperationException when there is no connection instead of returning null.
        /// </summary>
        public OpenVpnConnection Connection
        {
            get
            {
                if (!HasConnectionValue)
                {
                    throw new System.InvalidOperationException("Connection is null.");
                }

                return connection;
            }
        }

        /// <summary>
        /// Returns a new status with the same connection. Because it reads Connection, it throws on
        /// a status that has no connection.
        /// </summary>
        public OpenVpnStatus Disconnected()
        {
            return new OpenVpnStatus(OpenVpnState.Disconnected, Connection);
        }

        public OpenVpnStatus Disconnecting()
        {
            return new OpenVpnStatus(OpenVpnState.Disconnecting, Connection);
        }
    }
}
