using Calvelix.Locations.Messages;

namespace Calvelix.Locations
{
    /// <summary>
    ///     Contains a list of location Ids that passed the filter logic.
    /// </summary>
    public interface IFilteredLocations
    {
        /// <summary>
        ///     An event triggered when Locations have been updated and filters updated with this new data.
        /// </summary>
        event Action<List<Guid>> Updated;

        /// <summary>
        ///     Including specified location.
        /// </summary>
        /// <param name="message">Contains message data for filter to include the data from. </param>
        /// <param name="token">Asynchronous operation cancel token.</param>
        Task HandleAsync(LocationResultMessage message, CancellationToken token);

        /// <summary>
        ///     Excluding specified location.
        /// </summary>
        /// <param name="message">Contains message data for filter to exclude the data from. </param>
        /// <param name="token">Asynchronous operation cancel token.</param>
        Task HandleAsync(RevertEntryLocationMessage message, CancellationToken token);

        /// <summary>
        ///     Checks if specified location is present in filter including list.
        /// </summary>
        /// <param name="id">Locations ID to verify.</param>
        /// <returns>
        ///     A value indicating whether the specified location is included in the filter list.
        ///     <c>true</c> indicates that the location is included;
        ///     otherwise, <c>false</c> indicates that the location is not included in the filter list.
        /// </returns>
        bool Contains(Guid id);
    }
}
