/*
 * Parameterless request that MediatR routes to the protection status handler.
 */
using MediatR;

namespace Calvelix.AntivirusService.Features.ProtectionStatus.Queries;

public class ProtectionStatusQuery : IRequest<ProtectionStatusQueryResponse>
{
}
