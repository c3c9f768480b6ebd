/*
 * VPN onboarding use case, set through IVpnOnboardingService.SetUseCase and read from UseCase.
 */
namespace Calvelix.Features.DynamicOnboarding.Models;

public enum VpnOnboardingUseCase
{
    Security, Streaming
}
