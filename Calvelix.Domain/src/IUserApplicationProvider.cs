using Calvelix.Domain.Features.SplitTunneling;

namespace Calvelix.Domain;

/// <summary>
/// Source of the installed applications offered for split tunneling.
/// </summary>
public interface IUserApplicationProvider
{
    /// <summary>
    /// Gets the list of installed applications.
    /// </summary>
    /// <returns>The list of installed applications.</returns>
    List<UserApplication> GetUserApps();
}
