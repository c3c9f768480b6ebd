/*
 * An exception for a failed external command that keeps its exit code beside the message.
 */
using System;

namespace Calvelix.Vpn.Setup.Exceptions
{
    public class CommandFailureException : Exception
    {
        public CommandFailureException(int resultCode, string message) : base(message)
        {
            ResultCode = resultCode;
        }

        public int ResultCode { get; }
    }
}
