/*
 * Button model for the webcam protection tile. It shows a localized On or Off status and opens the
 * webcam protection settings screen when clicked. On activation it asks the webcam protection
 * client for the current state. After that, WebcamProtectionStateChanged messages keep the status
 * current. Both paths go through SetStatusTranslation, which switches between two translations
 * fetched once in the constructor.
 */
using System.Threading;
using System.Threading.Tasks;
using Autofac;
using Caliburn.Micro;
using CommunityToolkit.Mvvm.Input;
using TelleRen.WebcamProtection.Views;
using Calvelix.AntivirusService.Contracts.WebcamProtection.Events;
using Calvelix.Application;
using Calvelix.Common.Routing.Services;
using Calvelix.Domain.Analytics;
using Calvelix.Infrastructure.Antivirus.Clients;
using Calvelix.Utilities;
using Languages = Calvelix.Application.Languages;

namespace TelleRen.WebcamProtection.ViewModels;

public class WebcamProtectionButtonViewModel :
    AppScreen,
    IHandle<WebcamProtectionStateChanged>
{
    private readonly Languages.ITranslation _onTranslation;
    private readonly Languages.ITranslation _offTranslation;
    private readonly IWebcamProtectionClient _webcamProtectionClient;
    private readonly IAppNavigator _appNavigator;

    public WebcamProtectionButtonViewModel(
        IEventAggregator eventAggregator,
        IAnalyticsController analyticsController,
        IWebcamProtectionClient webcamProtectionClient,
        IAppNavigator appNavigator)
        : base(eventAggregator, analyticsController)
    {
        _webcamProtectionClient = webcamProtectionClient;
        _appNavigator = appNavigator;

        _onTranslation = GetTranslation("On");
        _offTranslation = GetTranslation("Off");
        TitleTranslation = GetTranslation("Antivirus_ExtraTools_CameraProtectionTitle");

        // Opening the screen goes through the app navigator, which builds
        // WebcamProtectionSettingsViewModel.
        OpenCameraProtection = new AsyncRelayCommand(Open);
    }

    public AsyncRelayCommand OpenCameraProtection { get; set; }
    /// <summary>
    /// This setter raises no change notification, so SetStatusTranslation raises it after every
    /// assignment.
    /// </summary>
    public Languages.ITranslation StatusTranslation { get; set; }
    public Languages.ITranslation TitleTranslation { get; set; }

    public Task HandleAsync(WebcamProtectionStateChanged message, CancellationToken cancellationToken)
    {
        SetStatusTranslation(message.IsOn);

        return Task.CompletedTask;
    }

    internal override async Task ActivateAsync()
    {
        var result = await _webcamProtectionClient.IsWebcamProtectionOn();

        // Whenever GetValueOrDefault yields the bool default, isOn is false and the status reads
        // Off.
        var isOn = result.GetValueOrDefault();

        SetStatusTranslation(isOn);
    }

    private void SetStatusTranslation(bool isOn)
    {
        StatusTranslation = isOn ? _onTranslation : _offTranslation;
        // Without this call, the bound view would keep showing the previous status.
        NotifyOfPropertyChange(nameof(StatusTranslation));
    }

    private async Task Open()
    {
        await _appNavigator.OpenScreen<WebcamProtectionSettingsViewModel>();
    }
}
