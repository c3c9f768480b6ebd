using System.Threading.Tasks;
using Caliburn.Micro;
using Calvelix.Dialogs;
using Calvelix.Domain.Analytics;
using Calvelix.Domain.Settings.Languages;

namespace Calvelix.Features.SplitTunneling.ViewModels;

/// <summary>
/// Hosts the add/edit website form and closes when that form asks to close.
/// </summary>
public class SplitTunnelingWebsiteDialogViewModel : DialogScreen
{
    private readonly System.Action _closeRequestedHandler;

    public SplitTunnelingWebsiteDialogViewModel(
        IEventAggregator eventAggregator,
        IAnalyticsController analyticsController,
        ILegacyDialogManager dialogManager,
        ICultureController cultureController,
        SplitTunnelingWebsiteViewModel splitTunnelingWebsiteViewModel) : base(eventAggregator, analyticsController, dialogManager, cultureController)
    {
        SplitTunnelingWebsiteViewModel = splitTunnelingWebsiteViewModel;

        // Kept in a field so the same delegate instance can be unsubscribed later.
        _closeRequestedHandler = async () => await OnCloseRequested();
        SplitTunnelingWebsiteViewModel.CloseRequested += _closeRequestedHandler;
    }

    public SplitTunnelingWebsiteViewModel SplitTunnelingWebsiteViewModel { get; }

    private async Task OnCloseRequested()
    {
        SplitTunnelingWebsiteViewModel.CloseRequested -= _closeRequestedHandler;
        await TryCloseAsync();
    }
}
