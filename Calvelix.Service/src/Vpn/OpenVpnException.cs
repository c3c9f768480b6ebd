/*
 * Exception type used by the VPN code. Its constructors only pass their arguments to Exception.
 */
using System;
using System.Runtime.Serialization;

namespace Calvelix.Vpn
{
    public class OpenVpnException : Exception
    {
        public OpenVpnException() { }

        public OpenVpnException(string message) : base(message) { }

        public OpenVpnException(string message, Exception innerException) : base(message, innerException) { }

        protected OpenVpnException(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }
}
