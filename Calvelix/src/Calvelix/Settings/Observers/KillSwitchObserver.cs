using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using Calvelix.Domain;
using Calvelix.Domain.Features.KillSwitch;
using Calvelix.Domain.Features.KillSwitch.Events;

namespace Calvelix.Settings.Observers;

/// <summary>
/// Knows whether the kill switch is on: asked of the service at startup, then kept up to date.
/// </summary>
public class KillSwitchObserver : IKillSwitchObserver, IInitialization, IHandle<KillSwitchToggled>
{
    private readonly IKillSwitchClient _killSwitchClient;

    public KillSwitchObserver(IKillSwitchClient killSwitchClient)
    {
        _killSwitchClient = killSwitchClient;
    }

    public bool IsKillSwitchEnabled { get; private set; }

    public async Task Initialize()
    {
        var isEnabled = await _killSwitchClient.IsKillSwitchEnabledAsync();
        if (isEnabled.IsSuccess)
        {
            IsKillSwitchEnabled = isEnabled.Value;
        }
    }

    public Task HandleAsync(KillSwitchToggled message, CancellationToken cancellationToken)
    {
        IsKillSwitchEnabled = message.IsOn;
        return Task.CompletedTask;
    }
}
