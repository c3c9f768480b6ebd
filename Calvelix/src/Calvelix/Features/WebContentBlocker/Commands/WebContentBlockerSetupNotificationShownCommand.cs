/*
 * MediatR request with no payload or result that marks the setup notification as shown.
 */
using MediatR;

namespace Calvelix.Features.WebContentBlocker.Commands;

public record WebContentBlockerSetupNotificationShownCommand : IRequest;
