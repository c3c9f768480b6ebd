/*
 * Answers the bypasser-installed query by asking the divert driver and wrapping its boolean in an
 * already completed task for MediatR.
 */
using MediatR;
using Calvelix.Service.Features.Bypasser.Driver;

namespace Calvelix.Service.Features.Bypasser.Queries.Handlers
{
    public class BypasserSetupQueriesHandler : IRequestHandler<IsBypasserInstalledQuery, bool>
    {
        private readonly ISharkDivertDriver _sharkDivertDriver;

        public BypasserSetupQueriesHandler(ISharkDivertDriver sharkDivertDriver)
        {
            _sharkDivertDriver = sharkDivertDriver;
        }
        public Task<bool> Handle(IsBypasserInstalledQuery request, CancellationToken cancellationToken)
        {
            // The driver check runs synchronously on the caller's thread, and Task.FromResult
            // returns its result without an async state machine.
            return Task.FromResult(_sharkDivertDriver.IsInstalled());
        }
    }
}
