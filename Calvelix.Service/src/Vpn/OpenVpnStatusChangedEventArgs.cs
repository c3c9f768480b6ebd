/*
 * Immutable event data that carries a status, which must not be null.
 */
using System;

namespace Calvelix.Vpn
{
    public sealed class OpenVpnStatusChangedEventArgs : EventArgs
    {
        readonly OpenVpnStatus status;

        public OpenVpnStatusChangedEventArgs(OpenVpnStatus status)
        {
            VerifyArgs.NotNull(status, nameof(status));

            this.status = status;
        }

        public OpenVpnStatus Status => status;
    }
}
