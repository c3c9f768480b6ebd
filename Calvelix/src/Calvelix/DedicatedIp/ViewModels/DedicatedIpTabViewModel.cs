using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using CommunityToolkit.Mvvm.Input;
using Calvelix.Domain.DedicatedIp;
using Calvelix.Domain.Locations.Events;

namespace Calvelix.DedicatedIp.ViewModels;

/// <summary>
/// The dedicated IP tab of the location list: what it shows follows the dedicated IP status, set
/// when the list opens and then kept up to date. A token is entered here when none is active.
/// </summary>
public class DedicatedIpTabViewModel : Screen, IHandle<DedicatedIpStatusChanged>
{
    public delegate DedicatedIpTabViewModel Factory(bool isVisible);

    private readonly IDedicatedIpService _dedicatedIpService;
    private DedicatedIpStatuses _status;

    public DedicatedIpTabViewModel(bool isVisible, IDedicatedIpService dedicatedIpService)
    {
        IsVisible = isVisible;
        _dedicatedIpService = dedicatedIpService;
        ActivateTokenCommand = new AsyncRelayCommand<string>(token => ActivateToken(token ?? string.Empty));
    }

    public IAsyncRelayCommand<string> ActivateTokenCommand { get; }

    public bool IsVisible { get; }

    public DedicatedIpStatuses Status
    {
        get => _status;
        private set
        {
            Set(ref _status, value);
            NotifyOfPropertyChange(nameof(IsTokenActivationNeeded));
            NotifyOfPropertyChange(nameof(IsReady));
        }
    }

    public bool IsTokenActivationNeeded => Status is DedicatedIpStatuses.FeatureAvailable or DedicatedIpStatuses.TokenNotFound or DedicatedIpStatuses.TokenImportError or DedicatedIpStatuses.Expired;

    public bool IsReady => Status is DedicatedIpStatuses.NonAnonymousReady or DedicatedIpStatuses.AnonymousReadyFirstTime or DedicatedIpStatuses.AnonymousReady;

    public Task ActivateWindow(DedicatedIpStatuses status)
    {
        Status = status;
        return Task.CompletedTask;
    }

    public Task ActivateToken(string token) => _dedicatedIpService.ActivateToken(token);

    public Task HandleAsync(DedicatedIpStatusChanged message, CancellationToken cancellationToken) => ActivateWindow(message.Status);
}
