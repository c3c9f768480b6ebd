/*
 * A FluentResults error that carries a command's numeric result code, which Program returns as the
 * process exit code.
 */
using FluentResults;

namespace Calvelix.Vpn.Setup.Errors
{
    public class CommandFailureError : Error
    {
        public CommandFailureError(int resultCode)
        {
            ResultCode = resultCode;
        }

        public int ResultCode { get; }
    }
}
