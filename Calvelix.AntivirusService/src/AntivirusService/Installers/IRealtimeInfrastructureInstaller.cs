/*
 * Installs the on-access scanning and AMS protected service infrastructure as two separate
 * asynchronous steps.
 */
using System.Threading.Tasks;

namespace Calvelix.AntivirusService.Installers
{
    public interface IRealtimeInfrastructureInstaller
    {
        Task InstallOnAccess();

        Task InstallAmsProtectedService();
    }
}
