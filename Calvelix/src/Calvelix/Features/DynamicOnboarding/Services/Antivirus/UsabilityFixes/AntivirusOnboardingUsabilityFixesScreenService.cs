/*
 * Builds the antivirus onboarding screen list for the usability-fixes flow. It uses its own
 * description and completion view models and has no protection-configuration screen. The flow
 * starts with the description screen. If the compatibility checker rejects the machine, it ends
 * with a not-supported screen. Otherwise it adds an other-products-detected screen when any
 * antivirus product is reported, then the completion screen. Only the two injected dependencies
 * are held, so every call builds a fresh list.
 */
using Calvelix.Domain.Features.DynamicOnboarding;
using Calvelix.Features.DynamicOnboarding.Models;
using Calvelix.Features.DynamicOnboarding.ViewModels.Antivirus;
using Calvelix.Features.DynamicOnboarding.ViewModels.Antivirus.UsabilityFixes;
using Calvelix.Infrastructure.Antivirus.Compatibility;
using Calvelix.Utilities.Antivirus.AntivirusProductDetection.Providers;

namespace Calvelix.Features.DynamicOnboarding.Services.Antivirus.UsabilityFixes;

public class AntivirusOnboardingUsabilityFixesScreenService : IProductOnboardingScreenService
{
    private readonly IAntivirusProductsProvider _antivirusProductsProvider;
    private readonly IAntivirusCompatibilityChecker _antivirusCompatibilityChecker;

    public AntivirusOnboardingUsabilityFixesScreenService(IAntivirusProductsProvider antivirusProductsProvider, IAntivirusCompatibilityChecker antivirusCompatibilityChecker)
    {
        _antivirusProductsProvider = antivirusProductsProvider;
        _antivirusCompatibilityChecker = antivirusCompatibilityChecker;
    }

    public bool IsProductOnboarding(OnboardingProduct onboarding)
    {
        // The match is exact and case-sensitive, unlike the search screen service, which ignores
        // case.
        return onboarding.Name == "Antivirus";
    }
        
    /// <summary>
    /// Worked cases: compatible with products found gives three screens (description, other
    /// products detected, complete). Compatible with none found gives two (description, complete).
    /// Incompatible also gives two (description, not supported).
    /// </summary>
    public List<OnboardingScreen> GetScreens(OnboardingProduct onboardingProduct)
    {
        List<OnboardingScreen> screens = CreateInitialAntivirusScreens(onboardingProduct.Id);

        // Returning here skips the products query and the completion screen on incompatible
        // machines.
        if (!IsAntivirusSupported())
        {
            screens.Add(CreateAntivirusNotSupportedScreens(onboardingProduct.Id));
            return screens;
        }
            
        if (ContainsOtherAntivirusProducts())
        {
            screens.Add(CreateOtherAntivirusDetectedScreens(onboardingProduct.Id));
        }
            
        screens.Add(CreateAntivirusOnboardingCompletedScreen(onboardingProduct.Id));

        return screens;
    }
        
    public Task InitializeContext()
    {
        return Task.CompletedTask;
    }
        
    private bool IsAntivirusSupported()
    {
        return _antivirusCompatibilityChecker.IsAntivirusCompatible();
    }
        
    private bool ContainsOtherAntivirusProducts()
    {
        // True when at least one antivirus product is reported.
        return _antivirusProductsProvider.GetAntivirusProducts().Any();
    }

    /// <summary>
    /// Returns a mutable list so GetScreens can append to it.
    /// </summary>
    private static List<OnboardingScreen> CreateInitialAntivirusScreens(Guid productId)
    {
        return
        [
            CreateAntivirusDescriptionScreen(productId),
        ];
    }
        
    private static OnboardingScreen CreateOtherAntivirusDetectedScreens(Guid productId)
    {
        return new OnboardingScreen(typeof(AntivirusOtherProductsDetectedViewModel), productId);
    }
        
    private static OnboardingScreen CreateAntivirusNotSupportedScreens(Guid productId)
    {
        return new OnboardingScreen(typeof(AntivirusNotSupportedViewModel), productId);
    }
        
    private static OnboardingScreen CreateAntivirusDescriptionScreen(Guid productId)
    {
        // Uses the usability-fixes description view model rather than the standard one.
        return new OnboardingScreen(typeof(AntivirusDescriptionUsabilityFixesViewModel), productId);
    }
            
    private static OnboardingScreen CreateAntivirusOnboardingCompletedScreen(Guid productId)
    {
        // Uses the usability-fixes completion view model as the last screen.
        return new OnboardingScreen(typeof(AntivirusCompleteUsabilityFixesViewModel), productId);
    }
}
