/*
 * Wraps an inner IDialogWindowManager so that only dialogs for the active product are shown
 * directly. Dialogs for any other product are queued in the injected PendingDialogs store, and a
 * PendingDialogsChanged event is published. When SetCurrentProduct switches products, that
 * product's queued dialogs are dequeued and passed to the inner manager together. Close calls and
 * IsDialogOpen go straight to the inner manager.
 */
using Caliburn.Micro;
using Calvelix.Common.Badge.Events;
using Calvelix.Common.Models;
using Calvelix.Common.Notifications.Dialogs.Managers.Models;

namespace Calvelix.Common.Notifications.Dialogs.Managers.Decorators;

public class DialogWindowManagerPendingDialogsDecorator : WindowManager, IDialogWindowManager, IDialogWindowManagerProductUpdater, IPendingDialogsProvider
{
    private readonly IEventAggregator _eventAggregator;
    private readonly IDialogWindowManager _innerManager;
    private readonly PendingDialogs _pendingDialogs;

    /// <summary>
    /// This starts at the enum default. Until SetCurrentProduct is called, only dialogs of the zero
    /// product type are shown directly.
    /// </summary>
    private ProductType _currentProductType;

    public DialogWindowManagerPendingDialogsDecorator(IEventAggregator eventAggregator, IDialogWindowManager innerManager, PendingDialogs pendingDialogs)
    {
        _eventAggregator = eventAggregator;
        _innerManager = innerManager;
        _pendingDialogs = pendingDialogs;
    }

    public async Task ShowDialogWindow(ProductType productType, Screen screen)
    {
        if (CanShowDialog(productType))
        {
            await _innerManager.ShowDialogWindow(productType, screen);
        }
        else
        {
            await AddPendingDialog(productType, screen);
        }
    }

    public async Task ShowDialogWindows(ProductType productType, IList<Screen> screens)
    {
        if (CanShowDialog(productType))
        {
            await _innerManager.ShowDialogWindows(productType, screens);
        }
        else
        {
            // Each queued screen publishes its own PendingDialogsChanged event, so queuing three
            // screens raises three events.
            foreach (var screen in screens)
            {
                await AddPendingDialog(productType, screen);
            }
        }
    }

    public async Task CloseDialogWindow(string description)
    {
        await _innerManager.CloseDialogWindow(description);
    }

    public async Task CloseDialogWindowById(string dialogId)
    {
        await _innerManager.CloseDialogWindowById(dialogId);
    }

    public async Task CloseDialogWindow<T>() where T : Screen
    {
        await _innerManager.CloseDialogWindow<T>();
    }

    public bool IsDialogOpen(string description)
    {
        return _innerManager.IsDialogOpen(description);
    }

    public async Task SetCurrentProduct(ProductType productType)
    {
        // The product is set before dequeuing. Calls for it that arrive during the awaits below go
        // straight to the inner manager instead of into the queue being drained.
        _currentProductType = productType;

        var pendingDialogs = await GetAllPendingDialogs(productType);
        if (pendingDialogs.Any())
        {
            await ShowAll(productType, pendingDialogs);
        }
    }
    
    public Task<bool> HasPendingDialogs(ProductType productType)
        => Task.FromResult(_pendingDialogs.HasPendingDialogs(productType));

    /// <summary>
    /// The zero ProductType value always passes. For example, with product X active, a type-0
    /// dialog is shown, an X dialog is shown, and a Y dialog is queued.
    /// </summary>
    private bool CanShowDialog(ProductType productType) => productType == 0 || productType == _currentProductType;

    private async Task AddPendingDialog(ProductType productType, Screen screen)
    {
        _pendingDialogs.AddDialog(productType, screen);
        await _eventAggregator.PublishOnCurrentThreadAsync(new PendingDialogsChanged {ProductType = productType});
    }

    private async Task<IList<Screen>> GetAllPendingDialogs(ProductType productType)
    {
        // DequeueAll takes the whole queue, so the event fires only when something was actually
        // removed. Switching to a product with nothing queued stays silent.
        var dialogs = _pendingDialogs.DequeueAll(productType);
        if (dialogs.Any())
        {
            await _eventAggregator.PublishOnCurrentThreadAsync(new PendingDialogsChanged {ProductType = productType});
        }

        return dialogs;
    }

    private async Task ShowAll(ProductType productType, IList<Screen> dialogs)
    {
        await _innerManager.ShowDialogWindows(productType, dialogs);
    }
}
