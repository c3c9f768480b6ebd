/*
 * Turns an onboarding product's tasks into the ordered list of screens for the alternative ID
 * flow. Tasks whose name is in the lookup table become screens in task order, and other tasks are
 * dropped. A completion screen is always added at the end. IsProductOnboarding picks this flow by
 * the product's exact name, and InitializeContext passes straight through to the onboarding
 * service.
 */
using Calvelix.Domain.Features.DynamicOnboarding;
using Calvelix.Features.DynamicOnboarding.Models;
using Calvelix.Features.DynamicOnboarding.Services;
using Calvelix.Features.DynamicOnboarding.ViewModels;
using Calvelix.Features.DynamicOnboarding.ViewModels.AlternativeId;

namespace Calvelix.Features.DynamicOnboarding.Services.AlternativeId;

public class AlternativeIdOnboardingScreenService : IProductOnboardingScreenService
{
    private readonly IAlternativeIdOnboardingService _alternativeIdService;

    public AlternativeIdOnboardingScreenService(IAlternativeIdOnboardingService alternativeIdService)
    {
        _alternativeIdService = alternativeIdService;
    }

    public bool IsProductOnboarding(OnboardingProduct onboarding)
    {
        // Exact, case-sensitive comparison, so any other spelling or casing of the name does not
        // match this service.
        return onboarding.Name == "Alternative ID";
    }

    public List<OnboardingScreen> GetScreens(OnboardingProduct onboardingProduct)
    {
        var screens = new List<OnboardingScreen>();

        foreach (var task in onboardingProduct.Tasks)
        {
            // Task names missing from the table are skipped, so a product with no recognized tasks
            // still yields one screen: the completion screen.
            if (!GetViewModelTypeByTaskName().TryGetValue(task.Name, out var viewModelType))
            {
                continue;
            }

            screens.Add(new OnboardingScreen(viewModelType, task, onboardingProduct.Id));
        }

        // The completion screen has no task attached and is added after the loop, so it is always
        // last.
        screens.Add(
            new OnboardingScreen(
                typeof(AlternativeIdCompleteViewModel),
                onboardingProduct.Id
            )
        );

        return screens;
    }

    public async Task InitializeContext()
    {
        await _alternativeIdService.InitializeContext();
    }

    private static Dictionary<string, System.Type> GetViewModelTypeByTaskName()
    {
        // Keys use the default case-sensitive string comparer, so a task name must match one of
        // them exactly.
        return new Dictionary<string, System.Type>
        {
            { "altIDCreateEmail", typeof(AlternativeIdDescriptionViewModel) },
            { "altIDGeneratedEmail", typeof(AlternativeIdGeneratedEmailViewModel) },
            { "altIDExplainUsage", typeof(AlternativeIdExplainUsageViewModel) },
            { "altIDExplainReceiving", typeof(AlternativeIdExplainReceivingViewModel) },
            { "altIDExplainForwarding", typeof(AlternativeIdExplainForwardingViewModel) },
            { "altIDVerifyEmail", typeof(AlternativeIdVerifyEmailViewModel) }
        };
    }
}
