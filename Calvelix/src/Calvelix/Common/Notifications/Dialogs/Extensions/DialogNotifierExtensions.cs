/*
 * Extension methods that show and close a loader dialog through IDialogNotifier under the General
 * product type. The ShowLoaderWhile overloads keep the loader visible while an async action runs
 * and close it afterwards. Overloads without a model fall back to one shared model whose Text is
 * null.
 */
using Calvelix.Common.Models;
using Calvelix.Common.Notifications.Dialogs.Models;
using Calvelix.Common.Notifications.Dialogs.Notifiers;
using Calvelix.Common.Notifications.Dialogs.ViewModels;

namespace Calvelix.Common.Notifications.Dialogs.Extensions;

public static class DialogNotifierExtensions
{
    /// <summary>
    /// This single instance is passed to Show by every call that supplies no model.
    /// </summary>
    private static readonly LoaderDialogModel _emptyLoaderDialogModel = new() {Text = null};

    public static async Task ShowLoaderWhile(this IDialogNotifier notifier, Func<Task> action)
    {
        await ShowLoaderWhile(notifier, _emptyLoaderDialogModel, action);
    }

    public static async Task ShowLoaderWhile(this IDialogNotifier notifier, LoaderDialogModel model, Func<Task> action)
    {
        // ShowLoader sits inside the try, so CloseLoader still runs from finally when showing
        // fails or the action throws. The exception then propagates to the caller after the close.
        try
        {
            await ShowLoader(notifier, model);
            await action();
        }
        finally
        {
            await CloseLoader(notifier);
        }
    }

    public static async Task<TReturn> ShowLoaderWhile<TReturn>(this IDialogNotifier notifier, Func<Task<TReturn>> action)
    {
        return await ShowLoaderWhile(notifier, _emptyLoaderDialogModel, action);
    }

    public static async Task<TReturn> ShowLoaderWhile<TReturn>(this IDialogNotifier notifier, LoaderDialogModel model, Func<Task<TReturn>> action)
    {
        try
        {
            await ShowLoader(notifier, model);
            return await action();
        }
        finally
        {
            await CloseLoader(notifier);
        }
    }

    public static async Task ShowLoader(this IDialogNotifier notifier)
    {
        await ShowLoader(notifier, _emptyLoaderDialogModel);
    }

    public static async Task ShowLoader(this IDialogNotifier notifier, LoaderDialogModel model)
    {
        await notifier.Show<LoaderDialogViewModel>(ProductType.General, model);
    }

    public static async Task CloseLoader(this IDialogNotifier notifier)
    {
        await notifier.Close<LoaderDialogViewModel>();
    }
}
