/*
 * Runs one driver call and throws DriverResultCodeException for any non-zero result, passing the
 * message in as DriverMethod as well.
 */
using System;
using Calvelix.SplitTunnel.Utilities;

internal static class DriverCallChecker
{
    internal static void ExecuteChecked(Func<int> runCommand, string message)
    {
        var result = runCommand();

        if (result != 0)
            throw new DriverResultCodeException($"{message} Driver returned code of {result}", result, message);
    }
}
