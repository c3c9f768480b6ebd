/*
 * Turns an onboarding product named "Alert" into an ordered list of screens. Each task whose name
 * is in the task-to-view-model table becomes a screen in task order, unknown task names are
 * skipped, and a completion screen ends the list. InitializeContext only forwards to the injected
 * alert onboarding service.
 */
using Calvelix.Domain.Features.DynamicOnboarding;
using Calvelix.Features.DynamicOnboarding.Models;
using Calvelix.Features.DynamicOnboarding.ViewModels.Alert;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Calvelix.Features.DynamicOnboarding.Services.Alert
{
    public class AlertOnboardingScreenService : IProductOnboardingScreenService
    {
        private readonly IAlertOnboardingService _alertOnboardingService;

        public AlertOnboardingScreenService(IAlertOnboardingService alertOnboardingService)
        {
            _alertOnboardingService = alertOnboardingService;
        }

        public bool IsProductOnboarding(OnboardingProduct onboarding)
        {
            return onboarding.Name == "Alert";
        }

        public async Task InitializeContext()
        {
            await _alertOnboardingService.InitializeContext();
        }

        public List<OnboardingScreen> GetScreens(OnboardingProduct onboardingProduct)
        {
            var screensList = new List<OnboardingScreen>();
            // A product with no tasks gets an empty list, without even the completion screen.
            if (onboardingProduct.Tasks.Any() == false)
            {
                return screensList;
            }
            foreach (var item in onboardingProduct.Tasks)
            {
                // The table is built again on each pass, and names match case-sensitively. For
                // example, tasks [alertEnterEmail, other, alertVerifyEmail] give two task screens,
                // and "other" is dropped.
                if (GetViewModelTypeByTaskName().TryGetValue(item.Name, out Type? value))
                {
                    screensList.Add(new OnboardingScreen(value, item, onboardingProduct.Id));
                }
            }
            // Added after the loop, so it always comes last and carries only the product id, with
            // no task.
            screensList.Add(new OnboardingScreen(typeof(AlertCompleteViewModel), onboardingProduct.Id));
            return screensList;
        }

        private static Dictionary<string, Type> GetViewModelTypeByTaskName()
        {
            return new()
            {
                 { "alertEnterEmail", typeof(AlertSubmitEmailViewModel) },
                 { "alertVerifyEmail", typeof(AlertSubmitCodeViewModel) },
            };
        }
    }
}
