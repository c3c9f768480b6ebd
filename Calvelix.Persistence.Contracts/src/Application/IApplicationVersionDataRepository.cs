/*
 * Declares async storage for application version data: set it, read it back, and query a nullable
 * initial-version flag.
 */
using System.Threading.Tasks;

namespace Calvelix.Persistence.Contracts.Application
{
    public interface IApplicationVersionDataRepository
    {
        Task UpdateApplicationVersionData(ApplicationVersionData version);
        Task<ApplicationVersionData> GetApplicationVersionData();
        Task<bool?> GetIsInitialApplicationVersion();
    }
}
