/*
 * Immutable event data that holds an error together with the connection and state it occurred in.
 * The error and connection must not be null.
 */
using System;

namespace Calvelix.Vpn
{
    public sealed class OpenVpnErrorOccuredEventArgs : EventArgs
    {
        readonly OpenVpnError error;
        readonly OpenVpnConnection connection;
        readonly OpenVpnState state;

        public OpenVpnErrorOccuredEventArgs(OpenVpnError error, OpenVpnConnection connection, OpenVpnState state)
        {
            VerifyArgs.NotNull(error, nameof(error));
            VerifyArgs.NotNull(connection, nameof(connection));

            this.error = error;
            this.connection = connection;
            this.state = state;
        }

        public OpenVpnError Error => this.error;

        public OpenVpnConnection Connection => this.connection;

        public OpenVpnState State => this.state;
    }
}
