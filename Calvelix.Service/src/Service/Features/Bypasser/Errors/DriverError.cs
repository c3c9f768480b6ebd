/*
 * FluentResults error that carries a split-tunnel ResultCode, with the message "Driver error:
 * <code>" and the code kept for callers to inspect.
 */
using FluentResults;
using Calvelix.SplitTunnel.Utilities;

namespace Calvelix.Service.Features.Bypasser.Errors;

public class DriverError : Error
{
    public DriverError(Calvelix.SplitTunnel.Utilities.ResultCode errorCode) : base($"Driver error: {errorCode}")
    {
        ErrorCode = errorCode;
    }

    public Calvelix.SplitTunnel.Utilities.ResultCode ErrorCode { get;  }
}
