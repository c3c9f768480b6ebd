using Caliburn.Micro;
using Calvelix.Routing.Models;

namespace Calvelix.Routing
{
    /// <summary>
    ///     A router responsible for navigation management across all UI router instances.
    /// </summary>
    public interface IGlobalRouter
    {
        /// <summary>
        ///     Sets the currently active router.
        /// </summary>
        /// <param name="routerType">The router to set as active.</param>
        Task SetActiveRouter(RouterType routerType);

        /// <summary>
        ///     Gets active screen.
        /// </summary>
        /// <returns>Returns active screen.</returns>
        Screen GetActiveScreen();

        /// <summary>
        ///     Navigates to the specified <see cref="IScreen" /> implementation.
        /// </summary>
        /// <typeparam name="T">The type derived from <see cref="Screen" />.</typeparam>
        Task Open<T>() where T : Screen;

        /// <summary>
        ///     Navigates to the specified <see cref="IScreen" /> implementation using the specified parameters.
        /// </summary>
        /// <typeparam name="T">The type derived from <see cref="Screen" />.</typeparam>
        /// <param name="parameters">
        ///     Navigation parameters: <see cref="NavigationParameters" />.
        /// </param>
        Task Open<T>(params object[] parameters) where T : Screen;

        /// <summary>
        ///     Navigates to the specified <see cref="IScreen" /> implementation in given router using the specified parameters.
        /// </summary>
        /// <typeparam name="T">The type derived from <see cref="Screen" />.</typeparam>
        /// <param name="routerType">The router to navigate.</param>
        /// <param name="parameters">
        ///     Navigation parameters: <see cref="NavigationParameters" />.
        /// </param>
        Task Open<T>(RouterType routerType, params object[] parameters) where T : Screen;

        /// <summary>
        ///     Navigates to the specified <see cref="IScreen" /> implementation in given router.
        /// </summary>
        /// <typeparam name="T">The type derived from <see cref="Screen" />.</typeparam>
        /// <param name="routerType">The router to navigate.</param>
        Task Open<T>(RouterType routerType) where T : Screen;

        /// <summary>
        ///     Navigates to the specified <see cref="Screen" /> instance.
        /// </summary>
        /// <param name="screen">The screen to use of navigation.</param>
        Task Open(Screen screen);

        /// <summary>
        ///     Navigates to the specified <see cref="IScreen" /> instance in given router.
        /// </summary>
        /// <param name="routerType">The router to navigate.</param>
        /// <param name="screen">The screen to use of navigation.</param>
        Task Open(RouterType routerType, Screen screen);

        /// <summary>
        ///     Determines if screen of the specified type is already opened.
        /// </summary>
        /// <typeparam name="T">
        ///     A type derived from <see cref="Screen" />.
        /// </typeparam>
        bool IsOpen<T>() where T : Screen;

        /// <summary>
        ///     Determines if the screen shown in the global (root) router is of the specified type.
        /// </summary>
        /// <typeparam name="T">
        ///     A type derived from <see cref="Screen" />.
        /// </typeparam>
        bool IsRootScreenActive<T>() where T : Screen;

        /// <summary>
        ///     Navigates to the previous <see cref="Screen" />.
        /// </summary>
        Task GoBack();

        /// <summary>
        ///     Backs up to the first <see cref="Screen" />.
        /// </summary>
        Task GoBackToFirst();
        
        /// <summary>
        ///     Closes all routers.
        /// </summary>
        Task CloseAll();

        /// <summary>
        ///     Sets the router to the last router that was active before the current one (routerType).
        /// </summary>
        Task GoBackToPreviousRouter();

        /// <summary>
        ///     Closes all other screens (except from router).
        /// </summary>
        /// <typeparam name="T">The type derived from <see cref="Screen" />.</typeparam>
        /// <param name="routerType">The router to close screens in.</param>
        Task StartFrom<T>(RouterType routerType) where T : Screen;

        /// <summary>
        ///     Closes all other screens (except from router).
        /// </summary>
        /// <param name="routerType">The router to close screens in.</param>
        /// <param name="screen">The screen to navigate to after closing screens in router.</param>
        Task StartFrom(RouterType routerType, Screen screen);

        /// <summary>
        ///     Navigates to the router's first screen, removing all other screens between them.
        /// </summary>
        /// <param name="routerType">
        ///     The type of router to use for initial navigation.
        /// </param>
        Task StartFromInitial(RouterType routerType);

        /// <summary>
        ///     Creates a router of the specified <paramref name="routerType" />.
        /// </summary>
        /// <param name="routerType">
        ///     Type of Router to create.
        /// </param>
        /// <param name="conductorViewModel">
        ///     A <see cref="Screen" /> that can be used to navigate.
        /// </param>
        /// <param name="onScreenOpened">
        ///     <see cref="Func{OpenedEventArgs,Task}" /> to invoke when <see cref="Screen" /> is opened.
        /// </param>
        /// <param name="onScreenClosed">
        ///     <see cref="Func{ClosedEventArgs,TResult}" /> to invoke when <see cref="Screen" /> is closed.
        /// </param>
        /// <param name="onActivate">
        ///     <see cref="Func{Object}" /> to invoke when <see cref="Screen" /> is being activated.
        /// </param>
        /// <exception cref="ArgumentOutOfRangeException">
        ///     Occurs when the router type is unknown.
        /// </exception>
        /// <returns>The created router.</returns>
        IRouter CreateRouter(
            RouterType routerType,
            Screen conductorViewModel,
            Func<OpenedEventArgs, Task> onScreenOpened,
            Func<ClosedEventArgs, Task> onScreenClosed,
            Func<Task> onActivate);
        
        /// <summary>
        ///     Gets current <see cref="RouterType" />.
        /// </summary>
        RouterType GetActiveRouterType();
        
        /// <summary>
        ///     Gets previous active <see cref="RouterType" />.
        /// </summary>
        RouterType GetPreviousRouterType();
        
        /// <summary>
        ///     Checks if given router type is in focus.
        /// </summary>
        bool IsRouterActive(RouterType routerType);
        
        /// <summary>
        ///     Checks if given router was active previously.
        /// </summary>
        bool IsPreviousRouter(RouterType routerType);
        
        /// <summary>
        ///     Gets current active ConductorViewModel.
        /// </summary>
        Screen GetActiveConductorViewModel();
        
        /// <summary>
        ///    Gets the type of the active screen.
        /// </summary>
        Type GetActiveScreenType();
    }
}
