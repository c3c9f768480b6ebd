/*
 * MediatR request that carries no data and returns no result.
 */
using MediatR;

namespace Calvelix.AntivirusService.Features.ProtectionStatistics.Commands;

public record RefreshProtectionStatisticsCommand : IRequest;
