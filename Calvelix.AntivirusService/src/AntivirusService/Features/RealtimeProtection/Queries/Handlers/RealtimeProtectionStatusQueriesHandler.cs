/*
 * Answers the realtime protection status query by reading the scanner's current status and mapping
 * it to the external contract type.
 */
using MediatR;
using System.Threading;
using System.Threading.Tasks;
using Calvelix.AntivirusService.Contracts.RealtimeProtection.Models;
using Calvelix.AntivirusService.Features.RealtimeProtection.Mappers;
using TelleRen.Core.Contracts.RealtimeProtection;

namespace Calvelix.AntivirusService.Features.RealtimeProtection.Queries.Handlers;

public class RealtimeProtectionStatusQueriesHandler : IRequestHandler<RealtimeProtectionStatusQuery, RealtimeProtectionStatus>
{
    private readonly IRealtimeProtectionScanner _realtimeProtectionScanner;

    public RealtimeProtectionStatusQueriesHandler(IRealtimeProtectionScanner realtimeProtectionScanner)
    {
        _realtimeProtectionScanner = realtimeProtectionScanner;
    }
    
    public Task<RealtimeProtectionStatus> Handle(RealtimeProtectionStatusQuery request, CancellationToken cancellationToken)
    {
        // The status is read synchronously and wrapped in a completed task, so cancellation is
        // never observed.
        return Task.FromResult(_realtimeProtectionScanner.Status.ToExternal());
    }
}
