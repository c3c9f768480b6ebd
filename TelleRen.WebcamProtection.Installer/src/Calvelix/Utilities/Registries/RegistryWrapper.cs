/*
 * Wraps one RegistryKey, which it owns and closes in Dispose, and returns new wrappers for the
 * subkeys it opens or creates. The constructor rejects null, so opening a subkey that does not
 * exist throws ArgumentNullException rather than returning null.
 */
using System;
using Microsoft.Win32;

namespace Calvelix.Utilities.Registries
{
    public class RegistryWrapper : IRegistryWrapper, IDisposable
    {
        private readonly RegistryKey _registryKey;

        public RegistryWrapper(RegistryKey registryKey)
        {
            _registryKey = registryKey ?? throw new ArgumentNullException(nameof(registryKey));
        }

        public string Name => _registryKey.Name;

        public bool HasSubRegistry(string name)
        {
            // Opens the subkey only to test that it exists, then closes it at once.
            using (var subKey = _registryKey.OpenSubKey(name))
            {
                return subKey != null;
            }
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

        public void SetValue<T>(string name, T value, RegistryValueKind kind)
        {
            _registryKey.SetValue(name, value, kind);
        }

        public IRegistryWrapper OpenSubRegistry(string name, bool writable = false)
        {
            return new RegistryWrapper(_registryKey.OpenSubKey(name, writable));
        }

        public IRegistryWrapper CloseAndOpenOrCreateSubRegistry(string name, bool writable = false)
        {
            // The subkey is opened before this key is disposed, because opening needs this key's
            // handle. The new wrapper holds its own key, and this wrapper must not be used
            // afterwards.
            var key = OpenOrCreateSubRegistry(name, writable);

            Dispose();

            return key;
        }

        public IRegistryWrapper OpenOrCreateSubRegistry(string name, bool writable = false)
        {
            // Creating the subkey needs this key to be open for writing.
            return new RegistryWrapper(_registryKey.OpenSubKey(name, writable) ?? _registryKey.CreateSubKey(name, writable));
        }

        public void Dispose()
        {
            _registryKey?.Dispose();
        }
    }
}
