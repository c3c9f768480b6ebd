/*
 * Wraps IGlobalRouter so that every navigation call goes through ExecuteRouting, with each public
 * method mapping onto one router call (StartFrom onto two). ExecuteRouting takes a single async
 * lock, so navigations run one at a time. It then checks the active screen. If that screen
 * implements IWithConfirmation, the routing action is handed to it to run; otherwise the action
 * runs directly.
 */
using System;
using System.Threading.Tasks;
using Caliburn.Micro;
using Calvelix.Common.NavigationScreens.ViewModels;
using Calvelix.Routing;
using Calvelix.Routing.Models;
using Calvelix.Utilities;

namespace Calvelix.Common.Routing.Services
{
    public class AppNavigator : IAppNavigator
    {
        private readonly IGlobalRouter _globalRouter;
        /// <summary>
        /// Held for the whole routing action, confirmation included, so a second navigation waits
        /// until the first finishes before it even looks at the active screen.
        /// </summary>
        private readonly AsyncLock _asyncLock = new AsyncLock();

        public AppNavigator(IGlobalRouter globalRouter)
        {
            _globalRouter = globalRouter;
        }

        public async Task GoToFirstScreen(RouterType routerType)
        {
            await ExecuteRouting(async () =>
            {
                await _globalRouter.StartFromInitial(routerType);
            });
        }

        public async Task GoToPreviousRouter()
        {
            await ExecuteRouting(async () =>
            {
                await _globalRouter.GoBackToPreviousRouter();
            });
        }

        public async Task GoToPreviousScreen()
        {
            await ExecuteRouting(async () =>
            {
                await _globalRouter.GoBack();
            });
        }

        public async Task GoToRouter(RouterType routerType)
        {
            await ExecuteRouting(async () =>
            {
                await _globalRouter.SetActiveRouter(routerType);
            });
        }

        public async Task OpenScreen(Screen screen)
        {
            await ExecuteRouting(async () =>
            {
                await _globalRouter.Open(screen);
            });
        }

        public async Task OpenScreen<T>() 
            where T : Screen
        {
            await ExecuteRouting(async () =>
            {
                await _globalRouter.Open<T>();
            });
        }

        public async Task OpenScreen(RouterType routerType, Screen screen)
        {
            await ExecuteRouting(async () =>
            {
                await _globalRouter.Open(routerType, screen);
            });
        }

        public async Task OpenScreen<T>(RouterType routerType) 
            where T : Screen
        {
            await ExecuteRouting(async () =>
            {
                await _globalRouter.Open<T>(routerType);
            });
        }
        
        /// <summary>
        /// With no arguments, OpenScreen&lt;T&gt;() is chosen over this params form, and
        /// OpenScreen&lt;T&gt;(someRouterType) binds to the RouterType overload because the exact
        /// type beats conversion to object.
        /// </summary>
        public async Task OpenScreen<T>(params object[] parameters) 
            where T : Screen
        {
            await ExecuteRouting(async () =>
            {
                await _globalRouter.Open<T>(parameters);
            });
        }

        public async Task OpenScreen<T>(RouterType routerType, params object[] parameters) 
            where T : Screen
        {
            await ExecuteRouting(async () =>
            {
                await _globalRouter.Open<T>(routerType, parameters);
            });
        }

        /// <summary>
        /// Unlike GoToFirstScreen, which only resets the router to its initial screen, this resets
        /// and then opens T in the same router inside one lock, so no other navigation can run
        /// between the two steps.
        /// </summary>
        public async Task StartFrom<T>(RouterType routerType)
            where T : Screen
        {
            await ExecuteRouting(async () =>
            {
                await _globalRouter.StartFromInitial(routerType);
                await _globalRouter.Open<T>(routerType);
            });
        }
        
        private async Task ExecuteRouting(Func<Task> routingAction)
        {
            using (await _asyncLock.LockAsync())
            {
                var activeScreen = _globalRouter.GetActiveScreen();
                // The active screen is read inside the lock, so it reflects the state after any
                // earlier navigation; if it implements IWithConfirmation, whether and when
                // routingAction runs is left to that screen.
                if (activeScreen is IWithConfirmation screenWithConfirmation)
                {
                    await screenWithConfirmation.RoutingConfirmationAction(routingAction);
                }
                else
                {
                    await routingAction();
                }
            }
        }
    }
}
