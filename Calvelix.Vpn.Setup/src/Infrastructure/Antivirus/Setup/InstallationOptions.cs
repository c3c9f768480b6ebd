/*
 * Holds the installer path given at construction; it cannot be changed afterwards.
 */
namespace Calvelix.Infrastructure.Antivirus.Setup
{
    public class InstallationOptions
    {
        private readonly string _installerPath;

        public InstallationOptions(string installerPath)
        {
            _installerPath = installerPath;
        }

        public string InstallerPath => _installerPath;
    }
}
