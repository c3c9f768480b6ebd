/*
 * Wraps one RegistryKey and exposes reads, writes, deletes and moves to child keys. Each child is
 * opened into a new wrapper that owns its own key handle. A wrapper owns the key it is given and
 * releases it in Dispose. Writes report failure through a Result, while reads and deletes let
 * registry exceptions pass to the caller.
 */
using System;
using System.Runtime.Versioning;
using FluentResults;
using Microsoft.Win32;

namespace Calvelix.Utilities.Registries
{
    [SupportedOSPlatform("windows")]
    public class RegistryWrapper : IRegistryWrapper, IDisposable
    {
        private readonly RegistryKey _registryKey;

        /// <summary>
        /// A null key is rejected here, so any navigation method whose OpenSubKey finds nothing
        /// ends in ArgumentNullException rather than returning a wrapper around null.
        /// </summary>
        public RegistryWrapper(RegistryKey registryKey)
        {
            _registryKey = registryKey ??
                           throw new ArgumentNullException(nameof(registryKey), "should be non null");
        }

        public string Name => _registryKey.Name;

        /// <summary>
        /// Opens the child only to test that it exists and disposes the handle at once.
        /// </summary>
        public bool HasSubRegistry(string name)
        {
            using var subRegistry = _registryKey.OpenSubKey(name);
            return subRegistry != null;
        }

        public string[] GetValueNames()
        {
            return _registryKey.GetValueNames();
        }

        public string[] GetSubRegistryNames()
        {
            return _registryKey.GetSubKeyNames();
        }

        public object GetValue(string name)
        {
            return _registryKey.GetValue(name);
        }

        /// <summary>
        /// Any exception from the write, such as missing write access or a kind that does not fit
        /// the value, becomes a failed Result naming the value.
        /// </summary>
        public Result SetValue<T>(string name, T value, RegistryValueKind kind)
        {
            try
            {
                _registryKey.SetValue(name, value!, kind);
            }
            catch
            {
                return Result.Fail("Failed to set registry value: " + name);
            }
            return Result.Ok();
        }

        /// <summary>
        /// Deleting an absent value does nothing, because GetValue returns null for a missing name
        /// and HasValue is checked first.
        /// </summary>
        public void DeleteValue(string name)
        {
            if (!HasValue(name))
                return;

            _registryKey.DeleteValue(name);
        }

        public bool HasValue(string name)
        {
            return _registryKey.GetValue(name) != null;
        }

        public void DeleteSubKeyTree(string subKey)
        {
            _registryKey.DeleteSubKeyTree(subKey);
        }

        public IRegistryWrapper OpenSubRegistry(string name, bool writable = false)
        {
            var subRegistry = _registryKey.OpenSubKey(name, writable);
            return new RegistryWrapper(subRegistry);
        }
        
        /// <summary>
        /// Opens or creates the child while this key is still open, then disposes this wrapper.
        /// This lets a path be walked by chaining, e.g.
        /// root.CloseAndOpenOrCreateSubRegistry("A").CloseAndOpenOrCreateSubRegistry("B"), which
        /// leaves only the last key open. This wrapper must not be used afterwards.
        /// </summary>
        public IRegistryWrapper CloseAndOpenOrCreateSubRegistry(string name, bool writable = false)
        {
            var subRegistry = OpenOrCreateSubRegistry(name, writable);
            Dispose();
            return subRegistry;
        }
        
        /// <summary>
        /// Tries an existing child first and creates it only when OpenSubKey returns null. Creating
        /// a key requires this key to have been opened writable.
        /// </summary>
        public IRegistryWrapper OpenOrCreateSubRegistry(string name, bool writable = false)
        {
            var subRegistry = _registryKey.OpenSubKey(name, writable) ?? _registryKey.CreateSubKey(name, writable);
            return new RegistryWrapper(subRegistry);
        }

        public void Dispose()
        {
            _registryKey?.Dispose();
        }
    }
}
