/*
 * Listener contract whose single method receives the User on login.
 */
namespace Calvelix.Domain.Authentication;

public interface IListenUserLogin
{
    void OnUserLoggedIn(User user);
}
