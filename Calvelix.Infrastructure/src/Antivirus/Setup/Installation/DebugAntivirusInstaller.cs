/*
 * Debug installer that starts the service executable from a sibling build folder and always
 * reports Success. Uninstalling does nothing.
 */
using System.Diagnostics;
using Calvelix.Utilities.OperatingSystem;

namespace Calvelix.Infrastructure.Antivirus.Setup.Installation;

public class DebugAntivirusInstaller : IAntivirusInstaller
{
    public async Task<ServiceInstallationResult> InstallAntivirus()
    {
        // Waiting one second before and after the launch gives the process time to start.
        await Task.Delay(TimeSpan.FromSeconds(1));
        var workingDirectory = AppDomain.CurrentDomain.BaseDirectory;
        // Expects the service build beside the client build, with only the \Calvelix\ folder
        // segment differing.
        var path = Path.Combine(workingDirectory.Replace(@"\Calvelix\", @"\Calvelix.AntivirusService\"), "Calvelix.AntivirusService.exe");
        Process.Start(path);
        await Task.Delay(TimeSpan.FromSeconds(1));
        return ServiceInstallationResult.Success;
    }

    public Task UninstallAntivirus()
    {
        return Task.CompletedTask;
    }
}
