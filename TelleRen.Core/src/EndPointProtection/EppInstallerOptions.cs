/*
 * Holds installer settings for the "EppInstaller" configuration section: service names, directory
 * and app paths, update and proxy URLs, and lists of trusted processes and protected directories.
 */
namespace TelleRen.Core.EndPointProtection
{
    public class EppInstallerOptions
    {
        public const string ConfigurationSection = "EppInstaller";

        /// <summary>
        /// Each property starts as null, so a key missing from configuration leaves that property
        /// null.
        /// </summary>
        public string WscAppName { get; set; } = null!;
        public string UpdateServerUrl { get; set; } = null!;
        public string ServiceName { get; set; } = null!;
        public string SecondaryServiceName { get; set; } = null!;
        public string InstallationDirectoryPath { get; set; } = null!;
        public string AppDataDirectoryPath { get; set; } = null!;
        public string UiAppPath { get; set; } = null!;
        public string ProxyUrl { get; set; } = null!;
        public string CacAppPath { get; set; } = null!;
        
        public string[] TrustedProcesses { get; set; } = null!;
        public string[] ProtectedDirectories { get; set; } = null!;
    }
}
