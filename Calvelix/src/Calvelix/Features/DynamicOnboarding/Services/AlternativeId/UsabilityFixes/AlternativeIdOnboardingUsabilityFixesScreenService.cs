/*
 * Builds the screen sequence for an onboarding product named "Alternative ID". Tasks are matched
 * by name against a static table of view-model types. Matching tasks become screens in task order,
 * unmatched ones are dropped, and a usability-fixes completion screen is appended. Building
 * screens never touches the injected service, which InitializeContext only forwards to.
 */
using Calvelix.Domain.Features.DynamicOnboarding;
using Calvelix.Features.DynamicOnboarding.Models;
using Calvelix.Features.DynamicOnboarding.ViewModels.AlternativeId;
using Calvelix.Features.DynamicOnboarding.ViewModels.AlternativeId.UsabilityFixes;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Calvelix.Features.DynamicOnboarding.Services.AlternativeId.UsabilityFixes
{
    public class AlternativeIdOnboardingUsabilityFixesScreenService : IProductOnboardingScreenService
    {
        /// <summary>
        /// Shared by all instances. Lookups use the default case-sensitive string comparison, so
        /// "altidverifyemail" would find no screen.
        /// </summary>
        private static readonly Dictionary<string, Type> _taskViewModelMap = new()
        {
            { "altIDCreateEmail", typeof(AlternativeIdDescriptionUsabilityFixesViewModel) },
            { "altIDGeneratedEmail", typeof(AlternativeIdGeneratedEmailViewModel) },
            { "altIDExplainUsage", typeof(AlternativeIdExplainUsageViewModel) },
            { "altIDExplainReceiving", typeof(AlternativeIdExplainReceivingViewModel) },
            { "altIDExplainForwarding", typeof(AlternativeIdExplainForwardingViewModel) },
            { "altIDVerifyEmail", typeof(AlternativeIdVerifyEmailViewModel) },
        };

        private readonly IAlternativeIdOnboardingService _alternativeIdService;

        public AlternativeIdOnboardingUsabilityFixesScreenService(IAlternativeIdOnboardingService alternativeIdService)
        {
            _alternativeIdService = alternativeIdService;
        }

        public bool IsProductOnboarding(OnboardingProduct onboarding)
        {
            return onboarding.Name == "Alternative ID";
        }

        public List<OnboardingScreen> GetScreens(OnboardingProduct onboardingProduct)
        {
            // A null or empty task list returns an empty list with no completion screen. A product
            // whose tasks are all unmapped still gets the completion screen alone.
            if (onboardingProduct.Tasks is null || !onboardingProduct.Tasks.Any())
            {
                return new();
            }

            var screens = CreateTaskScreens(onboardingProduct);
            screens.Add(CreateCompleteScreen(onboardingProduct.Id));
            return screens;
        }

        public async Task InitializeContext()
        {
            await _alternativeIdService.InitializeContext();
        }

        private static List<OnboardingScreen> CreateTaskScreens(OnboardingProduct product)
        {
            var screens = new List<OnboardingScreen>();

            // The null-forgiving operator depends on GetScreens having already returned early for
            // a null task list. A caller that skips that check loses this guarantee.
            foreach (var task in product.Tasks!)
            {
                // For example, tasks [altIDCreateEmail, unknownTask, altIDVerifyEmail] yield two
                // screens in that order. GetScreens then adds the completion screen as the third.
                if (_taskViewModelMap.TryGetValue(task.Name, out var viewModelType))
                {
                    screens.Add(new OnboardingScreen(viewModelType, task, product.Id));
                }
            }

            return screens;
        }

        private static OnboardingScreen CreateCompleteScreen(Guid productId)
        {
            return new OnboardingScreen(typeof(AlternativeIdCompleteUsabilityFixesViewModel), productId);
        }
    }
}
