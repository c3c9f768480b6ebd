using Calvelix.API.Providers;
using Calvelix.Utilities.AppVersion;
using Calvelix.Utilities.Device;

namespace Calvelix.API.Http.Handlers;

/// <summary>
/// Tells the API which device and application version a request comes from.
/// </summary>
public class DeviceIdHeaderHandler : DelegatingHandler
{
	public const string DeviceIdHeader = "X-Device-Id";
	public const string DeviceNameHeader = "X-Device-Name";
	public const string AppVersionHeader = "X-App-Version";

	private readonly IDeviceDataProvider _deviceDataProvider;
	private readonly IDeviceService _deviceService;
	private readonly IAppVersionProvider _appVersionProvider;

	public DeviceIdHeaderHandler(IDeviceDataProvider deviceDataProvider, IDeviceService deviceService,
		IAppVersionProvider appVersionProvider)
	{
		_deviceDataProvider = deviceDataProvider;
		_deviceService = deviceService;
		_appVersionProvider = appVersionProvider;
	}

	protected override async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
	{
		// TryAddWithoutValidation skips format checks and does not throw, so an unusual device
		// name still goes out.
		request.Headers.TryAddWithoutValidation(DeviceIdHeader, await _deviceDataProvider.GetDeviceId());
		// The name is read on every request, so a change to the device name shows up without a
		// restart.
		request.Headers.TryAddWithoutValidation(DeviceNameHeader, _deviceService.GetDeviceInfo().deviceName);
		// The null-conditional reads keep a missing version info or version from throwing here.
		request.Headers.TryAddWithoutValidation(AppVersionHeader, _appVersionProvider.GetVersionInfo()?.Version?.ToString());

		return await base.SendAsync(request, cancellationToken);
	}
}
