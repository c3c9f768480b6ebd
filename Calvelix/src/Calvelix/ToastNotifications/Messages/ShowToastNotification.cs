using System;
using Calvelix.Routing.Models;

namespace Calvelix.ToastNotifications.Messages;

/// <summary>
/// Shows a toast of the given view model type, made with the given parameter, over the screens of
/// the given router.
/// </summary>
public record ShowToastNotification(RouterType RouterType, Type ToastType, object? Parameter)
{
    public static ShowToastNotification Create<T>(RouterType routerType) where T : ToastNotification =>
        new(routerType, typeof(T), null);

    public static ShowToastNotification Create<T, TParam>(RouterType routerType, TParam param) where T : ToastNotification =>
        new(routerType, typeof(T), param);
}
