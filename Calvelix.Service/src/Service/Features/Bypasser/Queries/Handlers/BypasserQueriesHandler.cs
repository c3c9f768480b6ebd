/*
 * Answers the installed-bypasser query from MediatR by asking the divert driver directly. Nothing
 * is cached, so each query reflects the driver's state at that moment.
 */
using System.Threading;
using System.Threading.Tasks;
using MediatR;
using Calvelix.Service.Features.Bypasser.Driver;
using Calvelix.Service.Features.Bypasser.Queries;
using Calvelix.Vpn.Infrastructure.Persistence.Contracts.Legacy;

namespace Calvelix.Service.Features.Bypasser.Queries.Handlers
{
    public class BypasserQueriesHandler : 
        IRequestHandler<IsBypasserInstalledQuery, bool>
    {
        private readonly ISharkDivertDriver _sharkDivertDriver;
        private readonly ISettingsRepository _settingsRepository;
        
        public BypasserQueriesHandler(
            ISharkDivertDriver sharkDivertDriver, ISettingsRepository settingsRepository) {
            _sharkDivertDriver = sharkDivertDriver;
            _settingsRepository = settingsRepository;
        }

        /// <summary>
        /// The driver check runs synchronously, and its result is wrapped in an already completed
        /// task; the cancellation token is not observed.
        /// </summary>
        public Task<bool> Handle(IsBypasserInstalledQuery request, CancellationToken cancellationToken) {
            return Task.FromResult(_sharkDivertDriver.IsInstalled());
        }
    }
}
