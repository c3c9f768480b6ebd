using Caliburn.Micro;

namespace Calvelix.Routing
{
    /// <summary>
    ///     An interface for router management.
    /// </summary>
    public interface IRouter
    {
        /// <summary>
        ///     Gets the <see cref="Screen" /> that is being currently opened.
        /// </summary>
        Screen Opened { get; }

        /// <summary>
        ///     Gets total screens stacked in router.
        /// </summary>
        int TotalStackedScreens { get; }

        /// <summary>
        ///     Gets whether router stack is empty.
        /// </summary>
        bool IsEmpty { get; }

        /// <summary>
        ///     Activate router, setting routers opened screen to active state.
        /// </summary>
        /// <returns>
        ///     <see cref="Task"/>
        /// </returns>
        Task Activate();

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
        ///     Navigates to the specified <see cref="Screen" /> instance.
        /// </summary>
        /// <param name="screen">The screen to use of navigation.</param>
        Task Open(Screen screen);

        /// <summary>
        ///     Determines if screen of the specified type is already opened.
        /// </summary>
        /// <typeparam name="T">
        ///     A type derived from <see cref="Screen" />.
        /// </typeparam>
        bool IsOpen<T>() where T : Screen;

        /// <summary>
        ///     Navigates to the previous <see cref="Screen" />.
        /// </summary>
        Task GoBack();

        /// <summary>
        ///     Backs up to the first <see cref="Screen" />.
        /// </summary>
        Task GoBackToFirst();

        /// <summary>
        ///     Closes all other screens (except from router).
        /// </summary>
        /// <typeparam name="T">The type derived from <see cref="Screen" />.</typeparam>
        Task StartFrom<T>() where T : Screen;

        /// <summary>
        ///     Closes all other screens (except from router).
        /// </summary>
        /// <param name="screen">The screen to navigate to after closing screens in router.</param>
        Task StartFrom(Screen screen);
        
        /// <summary>
        ///     Closes all other screens (except from router).
        /// </summary>
        /// <param name="screenType">The screen to navigate to after closing screens in router.</param>
        Task StartFrom(Type screenType);

        /// <summary>
        ///     Closes all routers.
        /// </summary>
        Task CloseAll();
    }
}
