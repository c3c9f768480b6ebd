using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using Calvelix.Application;
using Calvelix.Routing;
using Calvelix.ToastNotifications.Messages;

namespace Calvelix.ToastNotifications.ViewModels;

/// <summary>
/// Shows one toast at a time over the main window, when it is meant for the router on screen; a
/// new toast replaces the one shown, and a toast closes itself.
/// </summary>
public class ToastNotificationsMainViewModel : Conductor<Screen>, IHandle<ShowToastNotification>
{
    private readonly IViewModelProvider _viewModelProvider;
    private readonly IGlobalRouter _globalRouter;

    public ToastNotificationsMainViewModel(IViewModelProvider viewModelProvider, IGlobalRouter globalRouter)
    {
        _viewModelProvider = viewModelProvider;
        _globalRouter = globalRouter;
    }

    public async Task HandleAsync(ShowToastNotification message, CancellationToken cancellationToken)
    {
        if (message.RouterType != _globalRouter.GetActiveRouterType())
        {
            return;
        }

        var toast = message.Parameter is null
            ? _viewModelProvider.GetForView(message.ToastType)
            : _viewModelProvider.GetForView(message.ToastType, message.Parameter);

        await ActivateItemAsync(toast, cancellationToken);
    }
}
