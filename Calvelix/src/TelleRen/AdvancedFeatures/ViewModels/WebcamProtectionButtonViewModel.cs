/*
 * Backs the camera protection tile on the advanced features screen. The title and the On/Off
 * labels are looked up once at construction. The status label is set from a query to the webcam
 * protection client on activation, then kept current by WebcamProtectionStateChanged events. The
 * command opens the webcam protection settings screen.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using CommunityToolkit.Mvvm.Input;
using TelleRen.Settings.ViewModels;
using TelleRen.WebcamProtection.Models;
using Calvelix.Application;
using Calvelix.Application.Languages;
using Calvelix.AntivirusService.Contracts.WebcamProtection.Events;
using Calvelix.AntivirusService.Contracts.WebcamProtection.Models;
using Calvelix.Common.Registration;
using Calvelix.Common.Routing.Services;
using Calvelix.Domain.Analytics;
using Calvelix.Infrastructure.Antivirus.Clients;
using Calvelix.Utilities;
using TelleRen.WebcamProtection.ViewModels;

namespace TelleRen.AdvancedFeatures.ViewModels;

public class WebcamProtectionButtonViewModel : AppScreen,IHandle<WebcamProtectionStateChanged>
{
    public AsyncRelayCommand OpenCameraProtection { get; set; }

    public ITranslation StatusTranslation { get; set; }
    public ITranslation TitleTranslation { get; set; }

    /// <summary>
    /// Cached once so a status change only swaps references instead of looking up translations
    /// again.
    /// </summary>
    private readonly ITranslation _onTranslation;
    private readonly ITranslation _offTranslation;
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
        
        OpenCameraProtection = new AsyncRelayCommand(Open);
    }

    public Task HandleAsync(
        WebcamProtectionStateChanged message,
        CancellationToken cancellationToken)
    {
        // Pushed state changes update the label without querying the client again.
        SetStatusTranslation(message.IsOn);
        return Task.CompletedTask;
    }

    internal override async Task ActivateAsync()
    {
        // The client's result is reduced to a bool with GetValueOrDefault and decides between On
        // and Off.
        var result = await _webcamProtectionClient.IsWebcamProtectionOn();
        var isOn = result.GetValueOrDefault();
        
        SetStatusTranslation(isOn);
    }

    private void SetStatusTranslation(bool isOn)
    {
        // StatusTranslation is a plain auto-property, so the change notification on the next line
        // is what makes the view refresh.
        StatusTranslation = isOn ? _onTranslation : _offTranslation;
        NotifyOfPropertyChange(nameof(StatusTranslation));
    }
    
    private async Task Open()
    {
        // Bound through the OpenCameraProtection command.
        await _appNavigator.OpenScreen<WebcamProtectionSettingsViewModel>();
    }
}
