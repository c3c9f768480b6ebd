/*
 * Keeps the dialog window manager's current product in step with navigation. A router change maps
 * the message's router type, and a screen opening maps the global router's active screen type, to
 * a nullable product type. Both handlers go through one shared step that forwards only non-null
 * results to the updater.
 */
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using Calvelix.Common.Notifications.Mappers;
using Calvelix.Common.Notifications.Dialogs.Mappers;
using Calvelix.Common.Models;
using Calvelix.Routing;
using Calvelix.Routing.Events;

namespace Calvelix.Common.Notifications.Dialogs.Managers;

public class CurrentProductManager : IHandle<ActiveRouterChanged>, IHandle<ScreenOpened>
{
    private readonly IDialogWindowManagerProductUpdater _dialogWindowManagerProductUpdater;
    private readonly IGlobalRouter _globalRouter;

    public CurrentProductManager(IDialogWindowManagerProductUpdater dialogWindowManagerProductUpdater, IGlobalRouter globalRouter)
    {
        _dialogWindowManagerProductUpdater = dialogWindowManagerProductUpdater;
        _globalRouter = globalRouter;
    }

    public async Task HandleAsync(ActiveRouterChanged message, CancellationToken cancellationToken)
    {
        ProductType? productType = ProductTypeMapper.GetProductType(message.RouterType);
        await SetCurrentProduct(productType);
    }

    public async Task HandleAsync(ScreenOpened message, CancellationToken cancellationToken)
    {
        // The message's own contents are unused; the active screen type is read from the router at
        // the moment the event is handled.
        ProductType? productType = ProductTypeMapper.GetProductType(_globalRouter.GetActiveScreenType());
        await SetCurrentProduct(productType);
    }

    private async Task SetCurrentProduct(ProductType? productType)
    {
        // A type with no product mapping leaves the previously set product unchanged.
        if (productType.HasValue)
        {
            await _dialogWindowManagerProductUpdater.SetCurrentProduct(productType.Value);
        }
    }
}
