/*
 * Asynchronously writes installer configuration to configPath from lists of trusted processes and
 * protected directories.
 */
namespace TelleRen.Core.Setup;

public interface IInstallerConfigurationGenerator
{
    Task GenerateConfig(
        string configPath,
        string[] trustedProcesses,
        string[] protectedDirectories);
}
