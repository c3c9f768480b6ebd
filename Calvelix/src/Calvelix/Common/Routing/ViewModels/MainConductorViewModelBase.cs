/*
 * Base for conductors that each own one router. The constructor has the global router create a
 * router of the given type, bound to this conductor and wired to the opened, closed and activate
 * callbacks. Opened screens become the active item, and closed ones leave Items.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Caliburn.Micro;
using Calvelix.Routing;
using Calvelix.Routing.Models;

namespace Calvelix.Common.Routing.ViewModels
{
    public abstract class MainConductorViewModelBase : Conductor<Screen>.Collection.OneActive
    {
        protected MainConductorViewModelBase(IGlobalRouter globalRouter, RouterType routerType)
        {
            Router = globalRouter.CreateRouter(routerType, this,
                OnScreenOpened, OnScreenClosed, OnActivate);
        }

        protected IRouter Router { get; }

        protected abstract Type[] ScreensNotToClose { get; }

        protected virtual async Task OnScreenClosed(ClosedEventArgs arg)
        {
            // This is an exact type match, so a subclass of a listed type is still closed.
            bool closeScreen = !ScreensNotToClose.Contains(arg.ClosedScreen.GetType());
            
            Items.Remove(arg.ClosedScreen);
            await DeactivateItemAsync(arg.ClosedScreen, closeScreen);
        }

        protected virtual async Task OnScreenOpened(OpenedEventArgs arg)
        {
            await ActivateItemAsync(arg.NewScreen);
        }

        protected abstract Task OnActivate();
    }
}
