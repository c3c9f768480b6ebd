/*
 * Declares a single listener callback that is handed the logged-in User.
 */
namespace Calvelix.Domain.Authentication
{
    public interface IListenUserLogin
    {
        void OnUserLoggedIn(User user);
    }
}
