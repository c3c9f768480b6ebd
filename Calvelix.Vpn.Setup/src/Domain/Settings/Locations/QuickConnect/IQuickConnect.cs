/*
 * Contract with two asynchronous queries, each returning a Location wrapped in the Option type.
 */
using System.Threading.Tasks;
using Calvelix.Domain.Functional;
using Calvelix.Domain.Locations;

namespace Calvelix.Domain.Settings.Locations.QuickConnect
{
    public interface IQuickConnect
    {
        Task<Option<Location>> GetOptimalLocation();

        Task<Option<Location>> GetValidatedOptimalLocation();
    }
}
