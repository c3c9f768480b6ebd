/*
 * Turns the VPN onboarding product into screens, one for each task with a mapped view model, plus
 * a closing completion screen. Before building the screens it hands the product's use case to the
 * VPN onboarding service. InitializeContext sets that service's completion status from the current
 * VPN state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Calvelix.Domain.Features.DynamicOnboarding;
using Calvelix.Features.DynamicOnboarding.Models;
using Calvelix.Features.DynamicOnboarding.ViewModels.Vpn.UsabilityFixes;
using Calvelix.Features.DynamicOnboarding.ViewModels.Vpn;

namespace Calvelix.Features.DynamicOnboarding.Services.Vpn.UsabilityFixes;

public class VpnOnboardingUsabilityFixesScreenService : IProductOnboardingScreenService
{
    private readonly IVpnOnboardingService _vpnOnboardingService;
    public VpnOnboardingUsabilityFixesScreenService(IVpnOnboardingService vpnOnboardingService)
    {
        _vpnOnboardingService = vpnOnboardingService;
    }

    public bool IsProductOnboarding(OnboardingProduct onboarding) =>
        onboarding.Name == "VPN";

    public List<OnboardingScreen> GetScreens(OnboardingProduct onboardingProduct)
    {
        // A null or empty task list yields no screens and leaves the service's use case untouched.
        if (onboardingProduct.Tasks == null || !onboardingProduct.Tasks.Any())
        {
            return new List<OnboardingScreen>();
        }

        // Only the exact string "streaming" selects Streaming; any other value, including null,
        // falls back to Security.
        _vpnOnboardingService.SetUseCase(onboardingProduct.UseCase == "streaming"
            ? VpnOnboardingUseCase.Streaming
            : VpnOnboardingUseCase.Security);

        var screens = CreateTaskScreens(onboardingProduct);
        
        screens.Add(
            new OnboardingScreen(
                typeof(VpnCompleteUsabilityFixesViewModel),
                onboardingProduct.Id));
        
        return screens;
    }

    public Task InitializeContext()
    {
       // Initialize runs synchronously, so the returned task is already complete and the status is
       // set before any screen shows.
       _vpnOnboardingService.Initialize();
       return Task.CompletedTask;
    }

    /// <summary>
    /// Keys are task names and match case-sensitively; a name missing from this map produces no
    /// screen.
    /// </summary>
    private static readonly Dictionary<string, Type> _viewModelMap = new()
    {
        { "vpnIntro", typeof(VpnDescriptionUsabilityFixesViewModel) },
        { "vpnShowDashboard", typeof(VpnDashboardViewModel) },
        { "vpnShowLocations", typeof(VpnLocationsViewModel) },
        { "vpnFirstConnection", typeof(VpnConnectViewModel) }
    };

    /// <summary>
    /// Keeps task order and drops unmapped tasks: [vpnIntro, unknown, vpnFirstConnection] gives two
    /// screens, and GetScreens then appends the completion screen.
    /// </summary>
    private static List<OnboardingScreen> CreateTaskScreens(OnboardingProduct onboardingProduct) =>
        onboardingProduct.Tasks.Select(task => _viewModelMap.TryGetValue(task.Name, out var type)
                ? new OnboardingScreen(type, task, onboardingProduct.Id)
                : null)
            .Where(task => task is not null)
            .ToList();
}
