/*
 * Hands out RegistryWrapper instances over the Windows registry roots (current user, all users,
 * local machine, classes root) and over some subkeys beneath them. Each call builds a new wrapper.
 * Methods that open a subkey rely on the wrapper constructor's null check, so a missing key
 * becomes an ArgumentNullException. The TCP/IP adapter lookup instead turns that into a failed
 * Result.
 */
using System;
using System.Runtime.Versioning;
using FluentResults;
using Microsoft.Win32;
using NLog;

namespace Calvelix.Utilities.Registries
{
    [SupportedOSPlatform("windows")]
    public class RegistryProvider : IRegistryProvider
    {
        private static readonly Logger _logger = LogManager.GetCurrentClassLogger();
        
        public IRegistryWrapper CurrentUser()
        {
            return new RegistryWrapper(Registry.CurrentUser);
        }

        public IRegistryWrapper Users()
        {
            return new RegistryWrapper(Registry.Users);
        }

        /// <summary>
        /// Opens a user's hive under HKEY_USERS by its key name, read-only. If no such subkey
        /// exists, OpenSubKey returns null and the wrapper constructor throws.
        /// </summary>
        public IRegistryWrapper User(string userRegistryKey)
        {
            using var usersKey = Registry.Users;
            var userKey = usersKey.OpenSubKey(userRegistryKey);
            return new RegistryWrapper(userKey);
        }

        public IRegistryWrapper LocalMachine()
        {
            return new RegistryWrapper(Registry.LocalMachine);
        }

        public IRegistryWrapper CurrentUserSubKey(string name)
        {
            using var currentUser = Registry.CurrentUser;
            return new RegistryWrapper(currentUser.OpenSubKey(name));
        }

        public IRegistryWrapper ClassesRoot()
        {
            return new RegistryWrapper(Registry.ClassesRoot);
        }

        /// <summary>
        /// Builds the per-adapter TCP/IP key path and opens it, read-only unless writable is set.
        /// The triple braces emit literal braces around the GUID, so the path ends in
        /// {xxxxxxxx-xxxx-...}. A missing key or denied access throws inside Result.Try and comes
        /// back as a failed Result carrying the exception message.
        /// </summary>
        public Result<IRegistryWrapper> NetworkInterfaceTcpIpParameters(Guid networkAdapterId, bool writable = false)
        {
            var adapterKeyPath = $"SYSTEM\\CurrentControlSet\\Services\\Tcpip\\Parameters\\Interfaces\\{{{networkAdapterId}}}";
            var localMachine = Registry.LocalMachine;
            return Result.Try(() => (IRegistryWrapper)new RegistryWrapper(localMachine.OpenSubKey(adapterKeyPath, writable)),
                HandleRegistryError);
        }

        private static Error HandleRegistryError(Exception exception)
        {
            return new Error("Can't open registry key. With error " + exception.Message);
        }
    }
}
