using System.Threading.Tasks;
using Caliburn.Micro;
using Calvelix.Application;
using Calvelix.Domain.Analytics;
using Calvelix.Features.VPN.AutoConnect.TrustedNetworks;

namespace Calvelix.Settings.VpnSettings.AutoConnect.ViewModels;

/// <summary>
/// Trusted networks need the Wi-Fi network's name, which Windows gives only with location access:
/// this asks for it, or opens Windows' location settings.
/// </summary>
public class LocationServiceAccessRequestViewModel : AppScreen
{
    private readonly ILocationSettingsService _locationSettingsService;

    public LocationServiceAccessRequestViewModel(IEventAggregator eventAggregator, IAnalyticsController analyticsController,
        ILocationSettingsService locationSettingsService)
        : base(eventAggregator, analyticsController)
    {
        _locationSettingsService = locationSettingsService;
    }

    public Task RequestAccess() => _locationSettingsService.RequestLocationServicesAccess();

    public void OpenLocationSettings() => _locationSettingsService.OpenWindowsLocationServiceSettings();
}
