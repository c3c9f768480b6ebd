/*
 * Builds the ordered screen list for the Search onboarding product: one screen for each task whose
 * name has a registered view model, followed by a final completion screen. InitializeContext only
 * forwards to the search onboarding service.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Calvelix.Domain.Features.DynamicOnboarding;
using Calvelix.Features.DynamicOnboarding.Models;
using Calvelix.Features.DynamicOnboarding.ViewModels.Search;

namespace Calvelix.Features.DynamicOnboarding.Services.Search;

public class SearchOnboardingScreenService : IProductOnboardingScreenService
{
    private readonly ISearchOnboardingService _searchOnboardingService;

    public SearchOnboardingScreenService(ISearchOnboardingService searchOnboardingService)
    {
        _searchOnboardingService = searchOnboardingService;
    }

    public bool IsProductOnboarding(OnboardingProduct onboarding)
    {
        // The match ignores case, so "search" or "SEARCH" also selects this service.
        return onboarding.Name.Equals("Search", StringComparison.OrdinalIgnoreCase);
    }

    public List<OnboardingScreen> GetScreens(OnboardingProduct onboardingProduct)
    {
        var screens = new List<OnboardingScreen>();

        // With no tasks the result is empty, so not even the completion screen is added.
        if (!onboardingProduct.Tasks.Any())
        {
            return screens;
        }

        foreach (var task in onboardingProduct.Tasks)
        {
            // Tasks whose names are not in the map get no screen. Lookups use the dictionary's
            // default case-sensitive comparer.
            if (GetViewModelTypeByTaskName().TryGetValue(task.Name, out var viewModelType))
            {
                screens.Add(new OnboardingScreen(viewModelType, task, onboardingProduct.Id));
            }
        }

        // The completion screen always comes last and carries only the product id, with no task.
        screens.Add(new OnboardingScreen(typeof(SearchCompleteViewModel), onboardingProduct.Id));

        return screens;
    }

    public Task InitializeContext()
    {
        return _searchOnboardingService.InitializeContext();
    }

    private static Dictionary<string, Type> GetViewModelTypeByTaskName()
    {
        // Only "searchMakeQuery" has a screen of its own, so a product with tasks
        // [searchMakeQuery, other] yields two screens.
        return new Dictionary<string, Type>
        {
            { "searchMakeQuery", typeof(SearchSubmitQueryViewModel) }
        };
    }
}
