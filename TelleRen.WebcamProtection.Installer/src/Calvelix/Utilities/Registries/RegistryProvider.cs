/*
 * Hands out RegistryWrapper objects over the registry roots, or over a subkey of HKEY_USERS or
 * HKEY_CURRENT_USER.
 */
using Microsoft.Win32;

namespace Calvelix.Utilities.Registries
{
    public class RegistryProvider : IRegistryProvider
    {
        public IRegistryWrapper CurrentUser()
        {
            return new RegistryWrapper(Registry.CurrentUser);
        }

        public IRegistryWrapper Users()
        {
            return new RegistryWrapper(Registry.Users);
        }

        public IRegistryWrapper User(string userRegistryKey)
        {
            // OpenSubKey opens the subkey read-only and returns a separate key, which the wrapper
            // keeps. If the subkey is missing it returns null, and the RegistryWrapper constructor
            // throws ArgumentNullException.
            using (var usersRegistry = Registry.Users)
            {
                return new RegistryWrapper(usersRegistry.OpenSubKey(userRegistryKey));
            }
        }

        public IRegistryWrapper LocalMachine()
        {
            return new RegistryWrapper(Registry.LocalMachine);
        }

        public IRegistryWrapper CurrentUserSubKey(string name)
        {
            using (var currentUserRegistry = Registry.CurrentUser)
            {
                return new RegistryWrapper(currentUserRegistry.OpenSubKey(name));
            }
        }
    }
}
