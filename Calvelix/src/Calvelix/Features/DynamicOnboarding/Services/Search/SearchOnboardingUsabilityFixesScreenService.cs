/*
 * Supplies onboarding screens for the product named "Search", which is matched case-insensitively.
 * GetScreens turns each task whose name appears in the task-to-view-model map into a screen, in
 * task order, and then appends a completion screen. A product with no tasks yields no screens at
 * all. Context setup is delegated to the search onboarding service.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Calvelix.Domain.Features.DynamicOnboarding;
using Calvelix.Features.DynamicOnboarding.Models;
using Calvelix.Features.DynamicOnboarding.ViewModels.Search;
using Calvelix.Features.DynamicOnboarding.ViewModels.Search.UsabilityFixes;

namespace Calvelix.Features.DynamicOnboarding.Services.Search;

public class SearchOnboardingUsabilityFixesScreenService : IProductOnboardingScreenService
{
    private readonly ISearchOnboardingService _searchOnboardingService;

    public SearchOnboardingUsabilityFixesScreenService(ISearchOnboardingService searchOnboardingService)
    {
        _searchOnboardingService = searchOnboardingService;
    }

    public bool IsProductOnboarding(OnboardingProduct onboarding)
    {
        return onboarding.Name.Equals("Search", StringComparison.OrdinalIgnoreCase);
    }

    public List<OnboardingScreen> GetScreens(OnboardingProduct onboardingProduct)
    {
        // A null or empty task list returns an empty list, so no completion screen is shown
        // without tasks.
        if (onboardingProduct.Tasks == null || !onboardingProduct.Tasks.Any())
        {
            return new List<OnboardingScreen>();
        }

        // If no task name is mapped, the result still holds the completion screen on its own.
        var screens = CreateTaskScreens(onboardingProduct);
        screens.Add(CreateCompleteScreen(onboardingProduct.Id));

        return screens;
    }

    public Task InitializeContext()
    {
        return _searchOnboardingService.InitializeContext();
    }

    private static List<OnboardingScreen> CreateTaskScreens(OnboardingProduct onboardingProduct)
    {
        var screens = new List<OnboardingScreen>();

        foreach (var onboardingTask in onboardingProduct.Tasks)
        {
            // Unknown task names are skipped without error; the dictionary's default comparer is
            // case-sensitive, so "SearchMakeQuery" would not match.
            if (_taskViewModelMap.TryGetValue(onboardingTask.Name, out var viewModelType))
            {
                screens.Add(new OnboardingScreen(viewModelType, onboardingTask, onboardingProduct.Id));
            }
        }

        return screens;
    }

    private static OnboardingScreen CreateCompleteScreen(Guid productId)
    {
        return new OnboardingScreen(typeof(SearchCompleteViewModel), productId);
    }

    /// <summary>
    /// Maps task names to the view model type of their screen; a new task needs an entry here, or
    /// it is skipped.
    /// </summary>
    private static readonly Dictionary<string, Type> _taskViewModelMap = new ()
    {
        { "searchMakeQuery", typeof(SearchSubmitQueryUsabilityFixesViewModel) }
    };
}
