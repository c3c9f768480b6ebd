using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using NLog;
using Calvelix.Domain.Application.Events;
using Calvelix.Infrastructure.DeviceInfo.Clients;
using Calvelix.Infrastructure.DeviceInfo.Provider;
using Calvelix.Infrastructure.DeviceInfo.Repositories;

namespace Calvelix.Infrastructure.DeviceInfo.Managers;

/// <summary>
/// Once the VPN service connects, agrees the device id with it: the service keeps the first id it
/// was given, and the app stores the id the service returns.
/// </summary>
public class DeviceInfoSynchronizationManager : IHandle<VpnServiceAvailabilityChanged>
{
    private static readonly Logger _logger = NLog.LogManager.GetCurrentClassLogger();
    private readonly IDeviceInfoClient _deviceInfoClient;
    private readonly IDeviceInfoProvider _deviceInfoProvider;
    private readonly IDeviceInfoRepository _deviceInfoRepository;

    public DeviceInfoSynchronizationManager(IDeviceInfoClient deviceInfoClient, IDeviceInfoProvider deviceInfoProvider,
        IDeviceInfoRepository deviceInfoRepository)
    {
        _deviceInfoClient = deviceInfoClient;
        _deviceInfoProvider = deviceInfoProvider;
        _deviceInfoRepository = deviceInfoRepository;
    }

    public async Task HandleAsync(VpnServiceAvailabilityChanged message, CancellationToken cancellationToken)
    {
        // Disconnects are ignored, and the sync runs again on every connect.
        if (!message.IsConnected)
        {
            return;
        }

        // If no id is stored yet, this generates one and stores it, so the service is offered the
        // same value each time.
        var localDeviceId = await _deviceInfoProvider.GetDeviceId();
        var result = await _deviceInfoClient.GetOrAddDeviceId(localDeviceId);
        if (result.IsFailed)
        {
            // A failure is only logged. The app keeps its local id until a later connect succeeds.
            _logger.Warn($"Device id was not synchronized: {string.Join("; ", result.Errors)}");
            return;
        }

        // If the service already holds a different id, the app adopts it. An equal id needs no
        // write.
        if (result.Value != localDeviceId)
        {
            await _deviceInfoRepository.SaveDeviceId(result.Value);
        }
    }
}
