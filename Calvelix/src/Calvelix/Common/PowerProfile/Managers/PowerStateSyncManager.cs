/*
 * Forwards each published power state change to the power state hub client, converting the local
 * state to its contract form with ToContract before sending.
 */
using System.Threading;
using Caliburn.Micro;
using Calvelix.Common.PowerProfile.Events;
using Calvelix.Common.PowerProfile.Models.Mappers;
using Calvelix.Infrastructure.Common.PowerProfile.Clients;

namespace Calvelix.Common.PowerProfile.Managers
{
    public class PowerStateSyncManager : IHandle<PowerStateChanged>
    {
        private readonly IPowerStateHubClient _powerChangeHubClient;

        public PowerStateSyncManager(IPowerStateHubClient powerChangeHubClient)
        {
            _powerChangeHubClient = powerChangeHubClient;
        }

        public async Task HandleAsync(PowerStateChanged message, CancellationToken cancellationToken)
        {
            // An unmapped state makes ToContract throw before anything is sent.
            await _powerChangeHubClient.UpdatePowerProfile(message.State.ToContract());
        }
    }
}
