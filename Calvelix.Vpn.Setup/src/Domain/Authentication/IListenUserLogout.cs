/*
 * Declares a single parameterless listener callback for user logout.
 */
namespace Calvelix.Domain.Authentication
{
    public interface IListenUserLogout
    {
        void OnUserLoggedOut();
    }
}
