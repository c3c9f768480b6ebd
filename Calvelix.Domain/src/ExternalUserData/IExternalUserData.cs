namespace Calvelix.Domain.ExternalUserData;

/// <summary>
///     Service (abstraction) meant to request and update external user data.
/// </summary>
public interface IExternalUserData
{
    /// <summary>
    ///     Event indicating that external user data was updated.
    /// </summary>
    event EventHandler<ExternalUserDataInfo> ExternalUserDataChanged;

    /// <summary>
    ///     Event indicating that external user data restriction status changed.
    /// </summary>
    event EventHandler<bool> OnExternalUserDataIsRestrictedChanged;

    /// <summary>
    ///     Gets the latest external user data.
    /// </summary>
    /// <returns>Latest external user data fetched.</returns>
    Task<ExternalUserDataInfo> GetLatestExternalUserData();

    /// <summary>
    ///     Communicates the user server-side data request with specified retries.
    /// 
    ///     Multiple requests wil be send from background until <paramref name="retries"/> number is reached,
    ///     or successful positive response will be provided from the server.
    /// </summary>
    /// <param name="retries">How many times background request will be done. Currently, one request occurs every five seconds.</param>
    /// <returns>
    ///     User data obtained from the server.
    ///     Will return a user data with zero-ed or false values in case an error occurs.
    ///     Will return latest cached data if no new user data available.
    ///     Can return null if no user data has been obtained before.
    /// </returns>
    Task<ExternalUserDataInfo> GetExternalUserData(int retries = 10);

    /// <summary>
    ///     Checks if the external user data is restricted.
    /// </summary>
    Task CheckExternalUserDataIsRestricted();
}
