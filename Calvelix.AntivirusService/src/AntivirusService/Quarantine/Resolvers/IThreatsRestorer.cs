/*
 * Restores the threats that are marked, or a single threat by id into a chosen directory.
 */
using System.Threading.Tasks;

namespace Calvelix.AntivirusService.Quarantine.Resolvers
{
    public interface IThreatsRestorer
    {
        Task ResolveMarkedThreats();

        Task RestoreThreatToDirectory(int threatId, string directory);
    }
}
