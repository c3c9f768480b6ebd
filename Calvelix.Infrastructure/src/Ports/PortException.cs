/*
 * Exception type for port checks; TcpPort throws it when a connection attempt times out.
 */
using System;

namespace Calvelix.Infrastructure.Ports
{
    public class PortException : Exception
    {
        public PortException(string message) : base(message)
        {
        }
    }
}
