/*
 * Exception for firewall failures; FirewallManager throws it wrapping a Win32Exception built from
 * the native return code.
 */
using System;

namespace Calvelix.Service.Firewall
{
    [Serializable]
    public class FirewallException : Exception
    {
        public FirewallException()
        { }

        public FirewallException(string message)
            : base(message)
        { }

        public FirewallException(string message, Exception innerException)
            : base(message, innerException)
        { }
    }
}
