/*
 * A MediatR request carrying no data, answered by its handler with one bool.
 */
using MediatR;

namespace Calvelix.Features.WebContentBlocker.Queries;

public record GetIsWebContentBlockerAlreadySetUpQuery : IRequest<bool>;
