using BrivaRia.Models;

namespace BrivaRia.Providers;

public interface ICommandLineArgProvider
{
    UserDetails GetUserDetails();
    /// <summary>
    /// Encrypted extra data passed on the command line, or null when none was given.
    /// </summary>
    string? GetAdditionalData();
    /// <summary>
    /// Returns available Calvelix domain which was available during the request.
    /// Is not related to collection of diagnostics and exists for 
    /// collecting information about available domain during different requests.
    /// In all situation except diagnostics request contract and other request
    /// it is null.
    /// </summary>
    string? GetAvailableDomain();
}
