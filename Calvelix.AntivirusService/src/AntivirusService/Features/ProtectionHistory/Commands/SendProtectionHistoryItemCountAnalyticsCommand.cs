/*
 * Parameterless MediatR request that triggers the item-count analytics handler.
 */
using MediatR;

namespace Calvelix.AntivirusService.Features.ProtectionHistory.Commands;

public class SendProtectionHistoryItemCountAnalyticsCommand : IRequest;
