/*
 * Runs a driver call once and treats a status of 0 as success. Any other value throws a
 * DriverResultCodeException that names the call and keeps the status.
 */
namespace Calvelix.SplitTunnel.Utilities;

internal static class DriverResultHandler
{
    internal static void HandleResultCode(Func<int> func, string funcName)
    {
        var result = func();
        if (result != 0)
        {
            throw new DriverResultCodeException(
                $"Error in {funcName}. Method returned status code {result}",
                result,
                funcName);
        }
    }
}
