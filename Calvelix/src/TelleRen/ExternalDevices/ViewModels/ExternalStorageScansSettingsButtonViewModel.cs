/*
 * A settings-list button that shows whether external devices are included in scans as On or Off
 * text, and opens the detailed settings screen. Both translations are resolved once in the
 * constructor, and StatusTranslation only switches between them. The status comes from two places:
 * a query to the client when the screen opens, and status-changed events. Whichever of these
 * arrives last sets the displayed text.
 */
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using Calvelix.Application;
using Calvelix.Application.Languages;
using Calvelix.Application.Resources;
using Calvelix.AntivirusService.Contracts.ExternalDevices.Events;
using Calvelix.AntivirusService.Contracts.ExternalDevices.Models;
using Calvelix.Common.Routing.Services;
using Calvelix.Domain.Analytics;
using Calvelix.Infrastructure.Antivirus.Clients;
using Calvelix.Utilities;

namespace TelleRen.ExternalDevices.ViewModels;

public class ExternalStorageScansSettingsButtonViewModel : AppScreen, IHandle<IncludeExternalDevicesToScanStatusChanged>
{
    private readonly IExternalDeviceClient _externalDeviceClient;
    private readonly ITranslation _onTranslation;
    private readonly ITranslation _offTranslation;
    private readonly IAppNavigator _appNavigator;
    private ITranslation _statusTranslation;

    public ExternalStorageScansSettingsButtonViewModel(
        IEventAggregator eventAggregator,
        IAnalyticsController analyticsController,
        IExternalDeviceClient externalDeviceClient,
        IAppNavigator appNavigator
    ) : base(eventAggregator, analyticsController)
    {
        _appNavigator = appNavigator;
        _externalDeviceClient = externalDeviceClient;
        // Resolving the texts up front means a status change only swaps a reference. The Set call
        // in StatusTranslation then raises the change notification for the bound view.
        _onTranslation = GetTranslation(nameof(Texts.On));
        _offTranslation = GetTranslation(nameof(Texts.Off));
    }

    public ITranslation StatusTranslation
    {
        get => _statusTranslation;
        set => Set(ref _statusTranslation, value);
    }

    public Task HandleAsync(IncludeExternalDevicesToScanStatusChanged message, CancellationToken cancellationToken)
    {
        SetStatusTranslation(message.IsOn);
        return Task.CompletedTask;
    }

    public async Task OpenExternalStorageScansSettings()
    {
        await _appNavigator.OpenScreen<ExternalStorageScansSettingsViewModel>();
    }

    internal override async Task ScreenOpened()
    {
        var res = await _externalDeviceClient.GetIncludeExternalDeviceToScanStatus();
        // When the result carries no value, the fallback has ShouldInclude false, so the button
        // shows Off instead of staying blank.
        var status = res.GetValueOrDefault(new IncludeExternalDeviceToScanStatus { ShouldInclude = false }); 
        
        SetStatusTranslation(status.ShouldInclude);
    }

    private void SetStatusTranslation(bool shouldInclude)
    {
        // Both the event handler and ScreenOpened funnel through this method, so the mapping from
        // flag to text lives in one place.
        StatusTranslation = shouldInclude ? _onTranslation : _offTranslation;
    }
}
