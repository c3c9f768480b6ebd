/*
 * MediatR request with no data and no response, asking for a refresh of the realtime statistics.
 */
using MediatR;

namespace Calvelix.AntivirusService.Features.RealtimeProtection.Commands;

public record RefreshRealtimeProtectionStatisticsCommand : IRequest;
