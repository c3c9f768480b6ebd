/*
 * Handles GetOrAddDeviceIdQuery. A supplied ID is saved and returned as it is. Without one, the
 * provider returns the cached ID or generates and saves a new one.
 */
using MediatR;
using Calvelix.Vpn.Infrastructure.Persistence.Contracts.DeviceInfo;

namespace Calvelix.Service.Application.DeviceInfo.Queries.Handlers;

public class GetOrAddDeviceIdQueryHandler : IRequestHandler<GetOrAddDeviceIdQuery, string?>
{
    private readonly IDeviceInfoRepository _deviceInfoRepository;
    private readonly IDeviceInfoProvider _deviceInfoProvider;

    public GetOrAddDeviceIdQueryHandler(IDeviceInfoRepository deviceInfoRepository,
                                        IDeviceInfoProvider deviceInfoProvider)
    {
        _deviceInfoRepository = deviceInfoRepository;
        _deviceInfoProvider = deviceInfoProvider;
    }

    public async Task<string?> Handle(GetOrAddDeviceIdQuery request,
                                      CancellationToken cancellationToken)
    {
        if (string.IsNullOrEmpty(request.DeviceIdToAdd))
        {
            var deviceId = await _deviceInfoProvider.GetCachedOrGenerateDeviceId();

            return deviceId;
        }

        // Any stored ID is overwritten without comparison. For example, if "a" is stored and the
        // request carries "b", then "b" is saved and returned.
        await _deviceInfoRepository.UpdateDeviceId(request.DeviceIdToAdd);

        return request.DeviceIdToAdd;
    }
}
