/*
 * MediatR request with no fields; sending it asks a handler for a RealtimeProtectionStatus.
 */
using MediatR;
using Calvelix.AntivirusService.Contracts.RealtimeProtection.Models;

namespace Calvelix.AntivirusService.Features.RealtimeProtection.Queries;

public record RealtimeProtectionStatusQuery : IRequest<RealtimeProtectionStatus>;
