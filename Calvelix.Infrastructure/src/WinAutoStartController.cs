/*
 * Manages a Windows auto-start entry: a named string value under a Run-style registry subkey,
 * holding the quoted executable path and optionally /noShow. Enabling writes only under the
 * current user hive, while checking and disabling also look at the same subkey under the local
 * machine hive. Enable and disable log and swallow only the exception types that the filter
 * accepts, and any other exception propagates to the caller.
 */
using System;
using System.ComponentModel;
using System.Security;
using Microsoft.Win32;
using NLog;
using Calvelix.Domain.Settings;

namespace Calvelix.Infrastructure
{
    public class WinAutoStartController : IOsAutoStartController
    {
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Relative subkey path that is opened under both HKCU and HKLM, so it has to mean the same
        /// location in both hives.
        /// </summary>
        private readonly string runKey;
        private readonly string applicationName;
        private readonly string executablePath;

        public WinAutoStartController(string runKey, string applicationName, string executablePath)
        {
            this.applicationName = applicationName;
            this.executablePath = executablePath;
            this.runKey = runKey;
        }

        /// <summary>
        /// The current user's entry, or one that another user (the machine-wide key) left.
        /// </summary>
        public bool IsAutoStartEnabled()
        {
            using (var userKey = Registry.CurrentUser.OpenSubKey(runKey))
            using (var machineKey = Registry.LocalMachine.OpenSubKey(runKey))
            {
                // OpenSubKey returns null when the subkey is missing, so each hive is null-checked
                // before reading, and a value in either hive counts as enabled; an HKCU subkey
                // without the value plus an HKLM value named applicationName still yields true.
                return (userKey != null && userKey.GetValue(applicationName) != null)
                       || (machineKey != null && CheckAutoStartEnabledFromAnotherUser(machineKey));
            }
        }

        public void EnableAutoStart(bool noShow = false)
        {
            try
            {
                // CreateSubKey creates the subkey if it is absent, so the first enable works on a
                // fresh profile, and an existing value of the same name is overwritten, so calling
                // again with a different noShow just switches the command.
                using (var userKey = Registry.CurrentUser.CreateSubKey(runKey))
                {
                    // The path is quoted so that a path containing spaces is read as a single
                    // argument.
                    var command = noShow ? $"\"{executablePath}\" /noShow" : $"\"{executablePath}\"";
                    userKey.SetValue(applicationName, command);
                }
            }
            catch (Exception ex) when (HandleSetAutomaticStartupException(ex))
            {
                Logger.Warn(ex, "Could not enable automatic startup");
            }
        }

        public void DisableAutoStart()
        {
            try
            {
                // Opened writable because DeleteValue needs write access, and the value is checked
                // first because DeleteValue(name) throws ArgumentException for a missing value,
                // which the filter below does not catch.
                using (var userKey = Registry.CurrentUser.OpenSubKey(runKey, writable: true))
                {
                    if (userKey?.GetValue(applicationName) != null)
                    {
                        userKey.DeleteValue(applicationName);
                    }
                }

                // Opening HKLM writable usually needs elevation, and the resulting access
                // exception is caught below; the user entry has already been removed by then, so
                // that part of the disable still holds.
                using (var machineKey = Registry.LocalMachine.OpenSubKey(runKey, writable: true))
                {
                    if (machineKey != null)
                    {
                        DisableAutoStartForOtherUsers(machineKey);
                    }
                }
            }
            catch (Exception ex) when (HandleSetAutomaticStartupException(ex))
            {
                Logger.Warn(ex, "Could not disable automatic startup");
            }
        }

        /// <summary>
        /// Exception filter: true makes the catch log and continue, while false lets the exception
        /// propagate with its stack unchanged; only Win32Exception, SecurityException and
        /// UnauthorizedAccessException return true.
        /// </summary>
        private bool HandleSetAutomaticStartupException(Exception ex)
        {
            if (ex is Win32Exception w32Exception)
                return true;
            if (ex is SecurityException securityException)
                return true;
            if (ex is UnauthorizedAccessException unauthorizedAccessException)
                return true;
            return false;
        }

        private bool CheckAutoStartEnabledFromAnotherUser(RegistryKey key)
        {
            return key.GetValue(applicationName) != null;
        }

        /// <summary>
        /// Same check-before-delete as the current-user path, applied to the machine-wide key.
        /// </summary>
        private void DisableAutoStartForOtherUsers(RegistryKey key)
        {
            var anotherUserStart = key.GetValue(applicationName) != null;
            if (anotherUserStart)
            {
                key.DeleteValue(applicationName);
            }
        }
    }
}
