/*
 * Walks the onboarding screen sequence. GetStartScreen takes the chosen products, while
 * GetNextScreen and GetPreviousScreen take no arguments, so they depend on position state kept by
 * the implementation. The bulk methods mark product screens skipped or completed, and
 * OnboardingProductProgresses is exposed as a mutable List.
 */
using Calvelix.Domain.Features.DynamicOnboarding;
using Calvelix.Features.DynamicOnboarding.Models;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Calvelix.Features.DynamicOnboarding.Services;

public interface IOnboardingScreenService
{
    List<OnboardingProductProgress> OnboardingProductProgresses { get; }
    Task<OnboardingScreen> GetStartScreen(List<OnboardingProduct> onboardingProducts);
    Task<OnboardingScreen> GetNextScreen();
    Task<OnboardingScreen> GetPreviousScreen();
    OnboardingScreen GetProductLastScreen(bool completePreviousScreens);
    void SkipAllProductScreens();
    void CompleteAllProductScreens();
    void CompleteAllExceptLastProductScreens();
    Task CompleteCurrentScreen();
    Task Close();
}
