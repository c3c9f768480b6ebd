using System.IO;
using System.Text.Json;

namespace TelleRen.Core.Setup;

/// <summary>
/// Writes the installer's configuration as JSON, replacing any file already at the path.
/// </summary>
public class InstallerConfigurationGenerator : IInstallerConfigurationGenerator
{
    public async Task GenerateConfig(string configPath, string[] trustedProcesses, string[] protectedDirectories)
    {
        var configuration = new
        {
            TrustedProcesses = trustedProcesses,
            ProtectedDirectories = protectedDirectories
        };

        await File.WriteAllTextAsync(configPath, JsonSerializer.Serialize(configuration, new JsonSerializerOptions { WriteIndented = true }));
    }
}
