using Caliburn.Micro;
using Calvelix.Routing;
using Calvelix.Routing.Models;
using Calvelix.ToastNotifications.Messages;
using Calvelix.ToastNotifications.ViewModels;

namespace Calvelix.ToastNotifications;

/// <summary>
/// Publishes toast requests on the UI thread, aimed at a router type. The screen that owns that
/// router shows the toast.
/// </summary>
public class ToastNotificationService : IToastNotificationService
{
    private readonly IEventAggregator _eventAggregator;
    private readonly IGlobalRouter _globalRouter;

    public ToastNotificationService(IEventAggregator eventAggregator, IGlobalRouter globalRouter)
    {
        _eventAggregator = eventAggregator;
        _globalRouter = globalRouter;
    }

    public Task ShowInAntivirus<T>() where T : ToastNotification
    {
        return _eventAggregator.PublishOnUIThreadAsync(ShowToastNotification.Create<T>(RouterType.AntivirusMain));
    }

    public Task ShowInAntivirus<T, TParam>(TParam param) where T : ToastNotification
    {
        return _eventAggregator.PublishOnUIThreadAsync(ShowToastNotification.Create<T, TParam>(RouterType.AntivirusMain, param));
    }

    public Task ShowInActive<T>() where T : ToastNotification
    {
        // The router is resolved when the call is made, so the toast lands on whichever screen is
        // active at that moment.
        return _eventAggregator.PublishOnUIThreadAsync(ShowToastNotification.Create<T>(_globalRouter.GetActiveRouterType()));
    }

    public Task ShowInActive<T, TParam>(TParam param) where T : ToastNotification
    {
        return _eventAggregator.PublishOnUIThreadAsync(ShowToastNotification.Create<T, TParam>(_globalRouter.GetActiveRouterType(), param));
    }

    public Task ShowInAlternativeId<T, TParam>(TParam param) where T : ToastNotification
    {
        return _eventAggregator.PublishOnUIThreadAsync(ShowToastNotification.Create<T, TParam>(RouterType.AlternativeId, param));
    }

    public Task ShowInVpn<T, TParam>(TParam param) where T : ToastNotification
    {
        return _eventAggregator.PublishOnUIThreadAsync(ShowToastNotification.Create<T, TParam>(RouterType.Vpn, param));
    }

    public Task ShowInSettings<T, TParam>(TParam param) where T : ToastNotification
    {
        return _eventAggregator.PublishOnUIThreadAsync(ShowToastNotification.Create<T, TParam>(RouterType.Settings, param));
    }
}
