/*
 * Holds the Windows service name that AntivirusSetupService compares against installed services;
 * it is set once and read-only afterwards.
 */
namespace Calvelix.Infrastructure.Antivirus.Setup
{
    public class AntivirusServiceOptions
    {
        private readonly string _serviceName;

        public AntivirusServiceOptions(string serviceName)
        {
            _serviceName = serviceName;
        }

        public string ServiceName => _serviceName;
    }
}
