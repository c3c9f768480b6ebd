/*
 * Forwards a device ID request to the mediator as a GetOrAddDeviceIdQuery and returns whatever ID
 * its handler resolves.
 */
using MediatR;
using Calvelix.Service.Application.DeviceInfo.Queries;
using Calvelix.ServiceContracts.Application.DeviceInfo.Hubs;

namespace Calvelix.Service.Application.DeviceInfo.Hubs;

public class DeviceInfoHub : IDeviceInfoHub
{
    private readonly IMediator _mediator;

    public DeviceInfoHub(IMediator mediator)
    {
        _mediator = mediator;
    }

    public async Task<string?> GetOrAddDeviceId(string? deviceIdToAdd)
    {
        var deviceId = await _mediator.Send(new GetOrAddDeviceIdQuery()
            { DeviceIdToAdd = deviceIdToAdd });

        return deviceId;
    }
}
