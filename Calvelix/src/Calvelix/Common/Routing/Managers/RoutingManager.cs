/*
 * Turns routing messages into calls on the global router, so senders only have to publish a
 * message. Each handler forwards to one router operation. Messages that name a view-model type
 * first get an instance from the view-model provider, and the "In" messages also pick a router.
 * Some handlers await the router call, and others return its task directly; in both cases the
 * handler finishes only when the router call does.
 */
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using Calvelix.Application;
using Calvelix.Common.Routing.Messages;
using Calvelix.Routing;

namespace Calvelix.Common.Routing.Managers;

public class RoutingManager :
    IHandle<OpenScreen>,
    IHandle<OpenScreenType>,
    IHandle<OpenScreenIn>,
    IHandle<OpenScreenTypeIn>,
    IHandle<StartFromScreenTypeIn>,
    IHandle<GoToRouter>,
    IHandle<GoToPreviousScreen>,
    IHandle<GoToInitialScreen>,
    IHandle<GoToFirstScreen>,
    IHandle<GoToPreviousRouter>,
    IHandle<CloseAllScreens>
{
    private readonly IGlobalRouter _globalRouter;
    private readonly IViewModelProvider _viewModelProvider;

    public RoutingManager(IGlobalRouter globalRouter, IViewModelProvider viewModelProvider)
    {
        _globalRouter = globalRouter;
        _viewModelProvider = viewModelProvider;
    }

    public Task HandleAsync(CloseAllScreens message, CancellationToken cancellationToken)
    {
        return _globalRouter.CloseAll();
    }

    public Task HandleAsync(GoToFirstScreen message, CancellationToken cancellationToken)
    {
        return _globalRouter.GoBackToFirst();
    }

    public async Task HandleAsync(GoToPreviousRouter message, CancellationToken cancellationToken)
    {
        await _globalRouter.GoBackToPreviousRouter();
    }

    public async Task HandleAsync(GoToPreviousScreen message, CancellationToken cancellationToken)
    {
        await _globalRouter.GoBack();
    }

    public async Task HandleAsync(GoToRouter message, CancellationToken cancellationToken)
    {
        await _globalRouter.SetActiveRouter(message.RouterType);
    }

    public async Task HandleAsync(GoToInitialScreen message, CancellationToken cancellationToken)
    {
        await _globalRouter.StartFromInitial(message.RouterType);
    }

    public async Task HandleAsync(OpenScreen message, CancellationToken cancellationToken)
    {
        await _globalRouter.Open(message.Screen);
    }

    public async Task HandleAsync(OpenScreenIn message, CancellationToken cancellationToken)
    {
        // The order matters: the target router is made active first, so the screen opens in that
        // router and not in the one that was active before.
        await _globalRouter.SetActiveRouter(message.RouterType);
        await _globalRouter.Open(message.Screen);
    }

    public async Task HandleAsync(OpenScreenType message, CancellationToken cancellationToken)
    {
        // The view-model provider supplies the screen instance for the requested type before it is
        // opened.
        await _globalRouter.Open(_viewModelProvider.GetForView(message.ViewModelType));
    }

    public async Task HandleAsync(OpenScreenTypeIn message, CancellationToken cancellationToken)
    {
        // When the requested router is already active, the screen is simply opened in it.
        // Otherwise StartFrom is called with the router type and the new screen.
        if (message.RouterType == _globalRouter.GetActiveRouterType())
        {
            await _globalRouter.Open(_viewModelProvider.GetForView(message.ViewModelType));
            return;
        }

        await _globalRouter.StartFrom(message.RouterType, _viewModelProvider.GetForView(message.ViewModelType));
    }

    public async Task HandleAsync(StartFromScreenTypeIn message, CancellationToken cancellationToken)
    {
        // Unlike OpenScreenTypeIn, this always calls StartFrom, even when the requested router is
        // already active.
        await _globalRouter.StartFrom(message.RouterType, _viewModelProvider.GetForView(message.ViewModelType));
    }
}
