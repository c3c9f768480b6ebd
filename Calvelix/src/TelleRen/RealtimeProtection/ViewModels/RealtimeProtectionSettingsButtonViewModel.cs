using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using Calvelix.AntivirusService.Contracts.RealtimeProtection.Events;
using Calvelix.AntivirusService.Contracts.RealtimeProtection.Models;
using Calvelix.Application;
using Calvelix.Application.Languages;
using Calvelix.Common.Routing.Services;
using Calvelix.Domain.Analytics;
using Calvelix.Infrastructure.Antivirus.Clients;
using Calvelix.Utilities;

namespace TelleRen.RealtimeProtection.ViewModels;

/// <summary>
/// Settings entry that shows real-time protection as on, off or paused and opens its settings
/// screen.
/// </summary>
public class RealtimeProtectionSettingsButtonViewModel : AppScreen, IHandle<RealtimeProtectionChanged>
{
    private readonly IRealtimeProtectionClient _realtimeProtectionClient;
    private readonly IAppNavigator _appNavigator;
    private readonly ITranslation _onTranslation;
    private readonly ITranslation _offTranslation;
    private readonly ITranslation _pausedTranslation;
    /// <summary>
    /// Null until a status arrives from ScreenOpened or from an event.
    /// </summary>
    private ITranslation _statusTranslation;

    public RealtimeProtectionSettingsButtonViewModel(IEventAggregator eventAggregator, IAnalyticsController analyticsController,
        IRealtimeProtectionClient realtimeProtectionClient, IAppNavigator appNavigator)
        : base(eventAggregator, analyticsController)
    {
        _realtimeProtectionClient = realtimeProtectionClient;
        _appNavigator = appNavigator;
        // The three texts are looked up once and swapped by reference.
        _onTranslation = GetTranslation("On");
        _offTranslation = GetTranslation("Off");
        _pausedTranslation = GetTranslation("Paused");
    }

    public ITranslation StatusTranslation
    {
        get => _statusTranslation;
        set => Set(ref _statusTranslation, value);
    }

    public Task HandleAsync(RealtimeProtectionChanged message, CancellationToken cancellationToken)
    {
        // Events update the text even while the screen is not open.
        SetStatusTranslation(message.Status);
        return Task.CompletedTask;
    }

    public async Task OpenRealtimeProtectionSettings()
    {
        await _appNavigator.OpenScreen<RealtimeProtectionSettingsViewModel>();
    }

    internal override async Task ScreenOpened()
    {
        (await _realtimeProtectionClient.GetRealtimeProtectionStatus())
            .OnSuccess(SetStatusTranslation);
    }

    private void SetStatusTranslation(RealtimeProtectionStatus status)
    {
        StatusTranslation = status switch
        {
            RealtimeProtectionStatus.On => _onTranslation,
            RealtimeProtectionStatus.Paused => _pausedTranslation,
            _ => _offTranslation
        };
    }
}
