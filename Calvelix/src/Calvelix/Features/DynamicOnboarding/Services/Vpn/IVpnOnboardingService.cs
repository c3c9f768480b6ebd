/*
 * VPN onboarding: connection and pause flags, the chosen use case, and starting or stopping VPN
 * event listening. Two of the listening starters are async, while StartListeningForEvents and
 * StopListeningForEvents are synchronous.
 */
using Calvelix.Features.DynamicOnboarding.Models;
using System.Threading.Tasks;

namespace Calvelix.Features.DynamicOnboarding.Services.Vpn;

public interface IVpnOnboardingService : IProductOnboardingService
{
    bool IsVpnConnected { get; }
    bool IsVpnPaused { get; }
    VpnOnboardingUseCase UseCase { get; }
    Task StartListeningForVpnLocationsConnectionEvents();
    Task StartListeningForVpnFirstConnectionEvents();
    void StopListeningForEvents();
    void StartListeningForEvents();
    void Initialize();
    void SetUseCase(VpnOnboardingUseCase useCase);
}
