using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using Calvelix.AntivirusService.Contracts.Quarantine.Events;
using Calvelix.Application;
using Calvelix.Domain.Analytics;
using Calvelix.Infrastructure.Antivirus.Clients;
using Calvelix.Utilities;

namespace TelleRen.Settings.ViewModels;

/// <summary>
/// Quarantine auto-delete switch. The service is the source of truth: toggling only asks it to
/// start or stop, and the state follows QuarantineAutoDeleteStateChanged.
/// </summary>
public class QuarantineAutoDeleteToggleViewModel : AppScreen, IHandle<QuarantineAutoDeleteStateChanged>
{
    private readonly IThreatClient _threatClient;
    private bool _isAutoDeleteOn;

    public QuarantineAutoDeleteToggleViewModel(IEventAggregator eventAggregator, IAnalyticsController analyticsController, IThreatClient threatClient)
        : base(eventAggregator, analyticsController)
    {
        _threatClient = threatClient;
    }

    public bool IsAutoDeleteOn
    {
        get => _isAutoDeleteOn;
        set => Set(ref _isAutoDeleteOn, value);
    }

    /// <summary>
    /// Does not touch IsAutoDeleteOn; only the state event and ScreenOpened set it.
    /// </summary>
    public async Task ToggleAutoDelete(bool shouldEnable)
    {
        if (shouldEnable)
        {
            await _threatClient.StartQuarantineAutoDelete();
        }
        else
        {
            await _threatClient.StopQuarantineAutoDelete();
        }
    }

    public Task HandleAsync(QuarantineAutoDeleteStateChanged message, CancellationToken cancellationToken)
    {
        // Events overwrite whatever ScreenOpened loaded, in arrival order.
        IsAutoDeleteOn = message.IsOn;
        return Task.CompletedTask;
    }

    /// <summary>
    /// On failure the switch keeps its previous value until a state event arrives.
    /// </summary>
    internal override async Task ScreenOpened()
    {
        (await _threatClient.GetQuarantineDetails())
            .OnSuccess(a => IsAutoDeleteOn = a.IsAutoDeleteOn);
    }
}
