/*
 * Base of the Alert, alternative ID, antivirus, search and VPN onboarding services here, giving
 * completion status and async product details.
 */
using Calvelix.Features.DynamicOnboarding.Enums;
using Calvelix.Features.DynamicOnboarding.Models;
using System.Threading.Tasks;

namespace Calvelix.Features.DynamicOnboarding.Services;

public interface IProductOnboardingService
{
    ProductOnboardingCompletionStatus CompletionStatus { get; }
    Task<OnboardingProductDetails> GetProductDetails();
}
