/*
 * On each PortStatusChanged event, converts every reported port status into its persistence form
 * and upserts the whole list through the repository in a single call.
 */
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using Calvelix.Domain.Ports.Events;
using Calvelix.Persistence.Contracts.RestrictionsData;
using Calvelix.VPN.Ports.Mappers;

namespace Calvelix.VPN.Ports.Managers
{
public class PortsDataManager : IHandle<PortStatusChanged>
    {
        private readonly IPortsDataRepository _portsRepository;

        public PortsDataManager(IPortsDataRepository portsRepository)
        {
            _portsRepository = portsRepository;
        }

        public async Task HandleAsync(PortStatusChanged message, CancellationToken cancellationToken)
        {
            // The list is built eagerly before the await. If the event has no statuses, an empty
            // list is still passed to the repository.
            var portsData = message.Statuses.Select(status => status.ToPersistence()).ToList();
            await _portsRepository.UpsertPortsData(portsData);
        }
    }
}
