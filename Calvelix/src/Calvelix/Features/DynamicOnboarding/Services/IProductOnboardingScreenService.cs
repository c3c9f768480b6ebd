/*
 * Per-product screen source: IsProductOnboarding reports whether it handles a given
 * OnboardingProduct, and GetScreens returns that product's screen list.
 */
using Calvelix.Domain.Features.DynamicOnboarding;
using Calvelix.Features.DynamicOnboarding.Models;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Calvelix.Features.DynamicOnboarding.Services;

public interface IProductOnboardingScreenService
{
    bool IsProductOnboarding(OnboardingProduct onboarding);
    List<OnboardingScreen> GetScreens(OnboardingProduct onboardingProduct);
    Task InitializeContext();
}
