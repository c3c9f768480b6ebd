/*
 * Exception for a nonzero driver status. It carries the raw int, the matching ResultCode value and
 * the name of the driver method that failed.
 */
namespace Calvelix.SplitTunnel.Utilities;

public class DriverResultCodeException : Exception
{
    /// <summary>
    /// Leaves DriverMethod null and both code properties at their default values.
    /// </summary>
    public DriverResultCodeException()
    {
    }

    public DriverResultCodeException(string message, int resultCode, string driverMethod) : base(message)
    {
        RawResultCode = resultCode;
        ResultCode = ParseToResultCode(resultCode);
        DriverMethod = driverMethod;
    }

    public DriverResultCodeException(string message, int resultCode, string driverMethod, Exception innerException) :
        base(message, innerException)
    {
        RawResultCode = resultCode;
        ResultCode = ParseToResultCode(resultCode);
        DriverMethod = driverMethod;
    }

    public string DriverMethod { get; }

    public ResultCode ResultCode { get; }

    public int RawResultCode { get; }
    
    private static ResultCode ParseToResultCode(int code)
    {
        // A code not defined in ResultCode maps to UNDEFINED_CODE, while RawResultCode keeps the
        // original number.
        return Enum.IsDefined(typeof(ResultCode), code) ? (ResultCode)code : ResultCode.UNDEFINED_CODE;
    }
}
