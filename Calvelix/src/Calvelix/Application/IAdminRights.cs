/*
 * Requests administrator rights asynchronously; the boolean result reports whether they were
 * granted.
 */
namespace Calvelix.Application;

public interface IAdminRights
{
    Task<bool> Grant();
}
