/*
 * Defines three MediatR requests for clearing protection history items; none carries data or
 * expects a response value.
 */
using MediatR;

namespace Calvelix.AntivirusService.Features.ProtectionHistory.Commands;

public record ClearAllProtectionHistoryItemsCommand : IRequest;

public record ClearExcessProtectionHistoryItemsCommand : IRequest;

public record ClearOldProtectionHistoryItemsCommand : IRequest;
