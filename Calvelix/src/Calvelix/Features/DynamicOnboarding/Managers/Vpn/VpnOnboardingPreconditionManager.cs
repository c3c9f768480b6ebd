/*
 * Records in the onboarding repository that a first VPN connection has been made. This happens
 * when the VPN reports the Connected state or when a connection attempt times out.
 */
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using Calvelix.Domain.VPN;
using Calvelix.Domain.VPN.Events;
using Calvelix.Features.DynamicOnboarding.Messages;
using Calvelix.Infrastructure.Onboarding;

namespace Calvelix.Features.DynamicOnboarding.Managers.Vpn;

public class VpnOnboardingPreconditionManager : IHandle<VpnStateChanged>, IHandle<ConnectionTimeOut>
{
    private readonly IOnboardingRepository _onboardingRepository;

    public VpnOnboardingPreconditionManager(IOnboardingRepository onboardingRepository)
    {
        _onboardingRepository = onboardingRepository;
    }

    public async Task HandleAsync(ConnectionTimeOut message, CancellationToken cancellationToken)
    {
        // A timeout counts the same as a real connection. The value written here is always true,
        // so repeated events rewrite the same flag.
        await _onboardingRepository.SetIsFirstVpnConnectionMade(true);
    }

    public async Task HandleAsync(VpnStateChanged message, CancellationToken cancellationToken)
    {
        // Every other state, such as connecting or disconnected, is ignored.
        if (message.State == VpnState.Connected)
        {
            await _onboardingRepository.SetIsFirstVpnConnectionMade(true);
        }
    }
}
