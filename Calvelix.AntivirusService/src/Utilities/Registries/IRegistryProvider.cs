/*
 * Opens registry roots as IRegistryWrapper: the current user, all users, a named user, or the
 * local machine. Also opens a current-user subkey by name.
 */
namespace Calvelix.Utilities.Registries
{
    public interface IRegistryProvider
    {
        IRegistryWrapper CurrentUser();

        IRegistryWrapper Users();

        IRegistryWrapper User(string userName);

        IRegistryWrapper LocalMachine();

        IRegistryWrapper CurrentUserSubKey(string name);
    }
}
