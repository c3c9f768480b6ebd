/*
 * Empty MediatR request class whose response is a WebContentBlockerState value.
 */
using Calvelix.ServiceContracts.WebContentBlocker.Models;
using MediatR;

namespace Calvelix.Service.Features.WebContentBlocker.Queries;

public class WebContentBlockerStateQuery  : IRequest<WebContentBlockerState>
{
}
