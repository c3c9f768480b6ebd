/*
 * MediatR request without parameters whose handler returns a boolean.
 */
using MediatR;

namespace Calvelix.Features.WebContentBlocker.Queries.Handlers;

public record IsWebContentBlockerSetupNotificationShownQuery : IRequest<bool>;
