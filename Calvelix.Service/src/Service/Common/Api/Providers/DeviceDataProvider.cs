/*
 * Exposes the device ID to the API layer by returning the task from
 * IDeviceInfoProvider.GetCachedOrGenerateDeviceId unchanged.
 */
using Calvelix.API.Providers;
using Calvelix.Service.Application.DeviceInfo;

namespace Calvelix.Service.Common.Api.Providers;

public class DeviceDataProvider : IDeviceDataProvider
{
	private readonly IDeviceInfoProvider _deviceInfoProvider;

	public DeviceDataProvider( IDeviceInfoProvider deviceInfoProvider )
	{
		_deviceInfoProvider = deviceInfoProvider;
	}

	public Task<string> GetDeviceId() => _deviceInfoProvider.GetCachedOrGenerateDeviceId();
}
