namespace Calvelix.Routing
{
    /// <summary>
    ///     A base interface for all routable objects.
    /// </summary>
    public interface IRoutable
    {
        /// <summary>
        ///     Invokes when <see cref="Screen" /> is opened.
        /// </summary>
        /// <returns>
        ///     An instance of <see cref="Task" />.
        /// </returns>
        Task OnScreenOpened();
    }
}
