/*
 * Passes the new device name from UpdateWebContentBlockerDeviceNameCommand straight to the hub
 * client. No mapping or validation happens here, and the cancellation token is not forwarded.
 */
using System.Threading;
using System.Threading.Tasks;
using MediatR;
using Calvelix.Infrastructure.Features.WebContentBlocker.Clients;

namespace Calvelix.Features.WebContentBlocker.Commands.Handlers;

public class WebContentBlockerDeviceCommandsHandler :
    IRequestHandler<UpdateWebContentBlockerDeviceNameCommand>
{
    private readonly IWebContentBlockerHubClient _webContentBlockerHubClient;

    public WebContentBlockerDeviceCommandsHandler(IWebContentBlockerHubClient webContentBlockerHubClient)
    {
        _webContentBlockerHubClient = webContentBlockerHubClient;
    }

    public async Task Handle(UpdateWebContentBlockerDeviceNameCommand request, CancellationToken cancellationToken)
    {
        await _webContentBlockerHubClient.UpdateWebContentBlockerDeviceName(request.DeviceName);
    }
}
