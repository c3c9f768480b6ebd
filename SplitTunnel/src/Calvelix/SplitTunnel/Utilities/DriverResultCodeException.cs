/*
 * Carries the raw result code of a failed driver call, that code mapped onto ResultCode, and the
 * name or message of the call that failed. DriverCallChecker throws it, and SplitTunnel rethrows
 * it after aborting.
 */
using System;

namespace Calvelix.SplitTunnel.Utilities;

/// <summary>
/// Thrown when the split tunnel driver returns a non-zero result code
/// </summary>
public class DriverResultCodeException : Exception
{
    private readonly string _driverMethod;
    private readonly ResultCode _resultCode;
    private readonly int _rawResultCode;

    /// <summary>
    /// Leaves RawResultCode at 0, DriverMethod null and ResultCode at its default value.
    /// </summary>
    public DriverResultCodeException()
    {
    }

    public DriverResultCodeException(string message, int resultCode, string driverMethod) : base(message)
    {
        _rawResultCode = resultCode;
        _resultCode = ToResultCode(resultCode);
        _driverMethod = driverMethod;
    }

    public DriverResultCodeException(string message, int resultCode, string driverMethod, Exception innerException)
        : base(message, innerException)
    {
        _rawResultCode = resultCode;
        _resultCode = ToResultCode(resultCode);
        _driverMethod = driverMethod;
    }

    public string DriverMethod
    {
        get { return _driverMethod; }
    }

    public ResultCode ResultCode
    {
        get { return _resultCode; }
    }

    public int RawResultCode
    {
        get { return _rawResultCode; }
    }

    private static ResultCode ToResultCode(int resultCode)
    {
        // Codes with no ResultCode member map to UNDEFINED_CODE, while RawResultCode still keeps
        // the original number.
        if (Enum.IsDefined(typeof(ResultCode), resultCode))
        {
            return (ResultCode)resultCode;
        }

        return Calvelix.SplitTunnel.Utilities.ResultCode.UNDEFINED_CODE;
    }
}
