/*
 * Builds the VPN product's onboarding screens from its tasks by mapping each task name to a view
 * model type. A product is claimed only when its name is exactly "VPN". Screens follow the task
 * order, and tasks with unlisted names get no screen. A VPN completion screen is appended whenever
 * the task list is not empty, even if no name matched. InitializeContext calls the VPN onboarding
 * service's Initialize and returns an already completed task.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Calvelix.Features.DynamicOnboarding.Models;
using Calvelix.Domain.Features.DynamicOnboarding;
using Calvelix.Features.DynamicOnboarding.ViewModels.Common;
using Calvelix.Features.DynamicOnboarding.ViewModels.Vpn;

namespace Calvelix.Features.DynamicOnboarding.Services.Vpn;

public class VpnOnboardingScreenService : IProductOnboardingScreenService
{
    private readonly IVpnOnboardingService _vpnOnboardingService;
    
    public VpnOnboardingScreenService(IVpnOnboardingService vpnOnboardingService)
    {
        _vpnOnboardingService = vpnOnboardingService;
    }

    public bool IsProductOnboarding(OnboardingProduct onboarding)
    {
        return onboarding.Name == "VPN";
    }

    public List<OnboardingScreen> GetScreens(OnboardingProduct onboardingProduct)
    { 
        var screens = new List<OnboardingScreen>();

        // A product without tasks yields an empty list, so it gets no completion screen either.
        if (!onboardingProduct.Tasks.Any())
        {
            return screens;
        }

        foreach (var onboardingTask in onboardingProduct.Tasks)
        {
            // The map is rebuilt for each task. Name lookup is case-sensitive because the
            // dictionary uses the default string comparer.
            if (GetViewModelTypeByTaskName().TryGetValue(onboardingTask.Name, out var value))
            {
                screens.Add(new OnboardingScreen(value, onboardingTask, onboardingProduct.Id));
            }
        }

        screens.Add(new OnboardingScreen(typeof(VpnCompleteViewModel), onboardingProduct.Id));
        
        return screens;
    }

    public Task InitializeContext()
    {
        _vpnOnboardingService.Initialize();

        return Task.CompletedTask;
    }

    private static Dictionary<string, Type> GetViewModelTypeByTaskName()
    {
        return new Dictionary<string, Type>()
        {
            {"vpnIntro", typeof(VpnDescriptionViewModel)},
            {"vpnShowDashboard", typeof(VpnDashboardViewModel)},
            {"vpnShowLocations", typeof(VpnLocationsViewModel)},
            {"vpnFirstConnection", typeof(VpnConnectViewModel)}
        };
    }
}
