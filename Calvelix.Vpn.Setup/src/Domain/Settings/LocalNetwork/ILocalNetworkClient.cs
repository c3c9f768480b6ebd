/*
 * Asynchronous enable and disable contract. Both calls default shouldSaveNewStateToDb to true, and
 * disabling also takes two boolean options.
 */
using System.Threading.Tasks;

namespace Calvelix.Domain.Settings.LocalNetwork
{
    public interface ILocalNetworkClient
    {
        Task EnableLocalNetwork(
            bool shouldSaveNewStateToDb = true);

        Task DisableLocalNetwork(
            bool isLanVisible,
            bool isMaliciousLocalNetworkDetectionEnabled,
            bool shouldSaveNewStateToDb = true);
    }
}
