/*
 * Navigation contract over Caliburn.Micro Screen types. It moves between routers identified by
 * RouterType, steps back to the previous router or screen, or opens a screen given as an instance
 * or as a type, optionally with parameters. Overloads without a RouterType do not say which router
 * receives the screen.
 */
using Caliburn.Micro;
using Calvelix.Routing.Models;
using System.Threading.Tasks;

namespace Calvelix.Common.Routing.Services;

public interface IAppNavigator
{
    Task GoToFirstScreen(RouterType routerType);
    Task GoToPreviousRouter();
    Task GoToPreviousScreen();
    Task GoToRouter(RouterType routerType);
    Task StartFrom<T>(RouterType routerType) where T : Screen;
    Task OpenScreen(Screen screen);
    Task OpenScreen<T>() where T : Screen;
    Task OpenScreen(RouterType routerType, Screen screen);
    Task OpenScreen<T>(RouterType routerType) where T : Screen;
    Task OpenScreen<T>(params object[] parameters) where T : Screen;
    Task OpenScreen<T>(RouterType routerType, params object[] parameters) where T : Screen;
}
