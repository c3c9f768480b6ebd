/*
 * Turns an onboarding product named Alert, matched case-insensitively, into an ordered list of
 * screens, and delegates context setup to the Alert onboarding service. Each task whose name is in
 * a fixed map becomes one screen in the product's task order, and unknown tasks are skipped.
 * Whenever tasks exist, a completion screen is appended last; a product with a null or empty task
 * list yields no screens at all.
 */
#nullable enable
using Calvelix.Domain.Features.DynamicOnboarding;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Calvelix.Features.DynamicOnboarding.Models;
using Calvelix.Features.DynamicOnboarding.ViewModels.Alert.UsabilityFixes;

namespace Calvelix.Features.DynamicOnboarding.Services.Alert.UsabilityFixes;

public class AlertOnboardingUsabilityFixesScreenService(IAlertOnboardingService alertOnboardingService) : IProductOnboardingScreenService
{
    /// <summary>
    /// Task names are matched case-sensitively against these keys, and each key picks the view
    /// model its screen hosts.
    /// </summary>
    private static readonly Dictionary<string, Type> _taskViewModelMap = new()
    {
        ["alertEnterEmail"] = typeof(AlertSubmitEmailUsabilityFixesViewModel),
        ["alertVerifyEmail"] = typeof(AlertSubmitCodeUsabilityFixesViewModel)
    };

    private readonly IAlertOnboardingService _alertOnboardingService = alertOnboardingService;

    public bool IsProductOnboarding(OnboardingProduct onboarding)
    {
        return onboarding.Name.Equals("Alert", StringComparison.OrdinalIgnoreCase);
    }

    public List<OnboardingScreen> GetScreens(OnboardingProduct onboardingProduct)
    {
        if (onboardingProduct.Tasks is not { } || !onboardingProduct.Tasks.Any())
        {
            return [];
        }

        var screens = CreateTaskScreens(onboardingProduct);
        // Appended even when no task matched the map, so a product with only unknown tasks gets
        // just the completion screen.
        screens.Add(CreateCompleteScreen(onboardingProduct.Id));

        return screens;
    }

    public Task InitializeContext()
    {
        return _alertOnboardingService.InitializeContext();
    }

    private static List<OnboardingScreen> CreateTaskScreens(OnboardingProduct onboardingProduct)
    {
        var screens = new List<OnboardingScreen>();

        foreach (var task in onboardingProduct.Tasks)
        {
            if (_taskViewModelMap.TryGetValue(task.Name, out var viewModelType))
            {
                screens.Add(new OnboardingScreen(viewModelType, task, onboardingProduct.Id));
            }
        }

        return screens;
    }

    private static OnboardingScreen CreateCompleteScreen(Guid parentId)
    {
        return new OnboardingScreen(typeof(AlertCompleteUsabilityFixesViewModel), parentId);
    }
}
