/*
 * Memberless MediatR request with no response value, so the type alone selects its handler.
 */
using MediatR;

namespace Calvelix.Service.Features.WebContentBlocker.Commands
{
    public record SyncWebContentBlockerDeviceNameCommand : IRequest
    {
    }
}
