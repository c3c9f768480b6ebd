/*
 * Builds the search onboarding screens for the usability-fixes flow. It adds one screen for each
 * product task whose name appears in a static task-to-view-model map, in task order, and then a
 * completion screen. A product with no tasks gets an empty list, with no completion screen either.
 * InitializeContext delegates to the search onboarding service, which resets its completion
 * status.
 */
using Calvelix.Domain.Features.DynamicOnboarding;
using Calvelix.Features.DynamicOnboarding.Models;
using Calvelix.Features.DynamicOnboarding.ViewModels.Search.UsabilityFixes;

namespace Calvelix.Features.DynamicOnboarding.Services.Search.UsabilityFixes
{
    public class SearchOnboardingUsabilityFixesScreenService : IProductOnboardingScreenService
    {
        private readonly ISearchOnboardingService _searchOnboardingService;

        /// <summary>
        /// Task names map to the screens that handle them; lookups use the dictionary's default
        /// case-sensitive comparer, and currently only "searchMakeQuery" is mapped.
        /// </summary>
        private static readonly Dictionary<string, Type> _taskViewModelMap = new()
        {
            { "searchMakeQuery", typeof(SearchSubmitQueryUsabilityFixesViewModel) },
        };
        
        public SearchOnboardingUsabilityFixesScreenService(ISearchOnboardingService searchOnboardingService)
        {
            _searchOnboardingService = searchOnboardingService;
        }
        
        /// <summary>
        /// Name matching ignores case, so "search" and "SEARCH" both select this service.
        /// </summary>
        public bool IsProductOnboarding(OnboardingProduct onboarding)
        {
            return onboarding.Name.Equals("Search", StringComparison.OrdinalIgnoreCase);
        }
        
        /// <summary>
        /// Worked cases: tasks [searchMakeQuery, other] give two screens (submit query, complete).
        /// Tasks [other] give only the completion screen, because a non-empty task list passes the
        /// guard. A null or empty task list gives none.
        /// </summary>
        public List<OnboardingScreen> GetScreens(OnboardingProduct onboardingProduct)
        {
            if (onboardingProduct.Tasks is null || !onboardingProduct.Tasks.Any())
            {
                return [];
            }
            
            List<OnboardingScreen> screens = CreateTaskScreens(onboardingProduct);
            screens.Add(CreateCompleteScreen(onboardingProduct.Id));

            return screens;
        }

        public Task InitializeContext()
        {
            return _searchOnboardingService.InitializeContext();
        }

        private static List<OnboardingScreen> CreateTaskScreens(OnboardingProduct onboardingProduct)
        {
            List<OnboardingScreen> screens = new List<OnboardingScreen>();

            foreach (var task in onboardingProduct.Tasks)
            {
                // Tasks with no mapped view model are skipped without any screen or error.
                if (!_taskViewModelMap.TryGetValue(task.Name, out Type? viewModel))
                {
                    continue;
                }

                // The screen carries the task itself, so its view model receives the task it
                // handles.
                OnboardingScreen taskScreen = new OnboardingScreen(viewModel, task, onboardingProduct.Id);
                screens.Add(taskScreen);
            }

            return screens;
        }

        private static OnboardingScreen CreateCompleteScreen(Guid productId)
        {
            return new OnboardingScreen(typeof(SearchCompleteUsabilityFixesViewModel), productId);
        }
    }
}
