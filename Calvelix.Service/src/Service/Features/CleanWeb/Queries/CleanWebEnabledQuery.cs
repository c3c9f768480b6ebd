/*
 * Request with no parameters that asks for the stored clean-web flag; its handler answers with a
 * bool.
 */
using MediatR;

namespace Calvelix.Service.Features.CleanWeb.Queries;

public record CleanWebEnabledQuery : IRequest<bool>
{
}
