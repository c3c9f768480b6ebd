/*
 * In release environments, turns off the .NET runtime's diagnostics IPC channel by setting
 * DOTNET_EnableDiagnostics_IPC to 0. Other environments are left unchanged.
 */
using System;

namespace Calvelix.Utilities.Environments;

public static class EnvironmentVariableConfigurator
{
    public static void PatchDiagnosticsPort()
    {
        var environmentNameProvider = new EnvironmentNameProvider();

        if (!environmentNameProvider.IsRelease)
            return;

        Environment.SetEnvironmentVariable("DOTNET_EnableDiagnostics_IPC", "0");
    }
}
