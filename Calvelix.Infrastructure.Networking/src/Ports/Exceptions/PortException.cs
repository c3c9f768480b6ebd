/*
 * Exception for port-check failures, carrying only a message.
 */
using System;

namespace Calvelix.Infrastructure.Networking.Ports.Exceptions
{
    public class PortException : Exception
    {
        public PortException(string message) : base(message)
        {
        }
    }
}
