/*
 * Listener contract with one parameterless method called on user logout.
 */
namespace Calvelix.Domain.Authentication;

public interface IListenUserLogout
{
    void OnUserLoggedOut();
}
