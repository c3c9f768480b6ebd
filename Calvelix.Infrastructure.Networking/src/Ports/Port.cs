/*
 * Base for port probes: holds the port number and check timeout, plus an IsOpen flag that starts
 * true until a subclass check overwrites it.
 */
using System;

namespace Calvelix.Infrastructure.Networking.Ports
{
    public abstract class Port
    {
        protected Port(int portNumber, TimeSpan portCheckTimeout)
        {
            PortNumber = portNumber;
            PortCheckTimeout = portCheckTimeout;
        }

        public int PortNumber { get; }

        public TimeSpan PortCheckTimeout { get; }

        public bool IsOpen { get; protected set; } = true;

        /// <summary>
        /// Returns nothing; subclasses put the outcome in IsOpen.
        /// </summary>
        public abstract void IsPortOpen(string checkerIp);
    }
}
