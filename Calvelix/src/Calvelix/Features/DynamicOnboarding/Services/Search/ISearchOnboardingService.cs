/*
 * Search onboarding: opening a search for a query and initializing its context.
 */
using System.Threading.Tasks;

namespace Calvelix.Features.DynamicOnboarding.Services.Search;

public interface ISearchOnboardingService : IProductOnboardingService
{
    Task OpenSearchQuery(string query);
    Task InitializeContext();
}
