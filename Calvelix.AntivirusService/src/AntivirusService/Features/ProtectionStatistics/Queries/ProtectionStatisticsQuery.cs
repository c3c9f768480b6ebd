/*
 * MediatR query with no parameters, answered with a ProtectionStatisticsResponse.
 */
using MediatR;
using Calvelix.AntivirusService.Contracts.ProtectionStatistics.Models;

namespace Calvelix.AntivirusService.Features.ProtectionStatistics.Queries;

public record ProtectionStatisticsQuery : IRequest<ProtectionStatisticsResponse>;
