namespace Calvelix.Domain;

/// <summary>
/// Opens a link in the browser, optionally adding extra query parameters and the user's email or
/// auth hash.
/// </summary>
public interface IBrowser
{
    /// <summary>
    /// Open a browser and visit given url.
    /// </summary>
    /// <param name="url">URL to visit.</param>
    /// <param name="additionalParameters">Additional query parameters.</param>
    /// <param name="isEmailNeeded">Append user email.</param>
    /// <param name="isAuthHashNeeded">Append user auth hash.</param>
    Task ShowLink(string url, List<string> additionalParameters, bool isEmailNeeded, bool isAuthHashNeeded);
}
