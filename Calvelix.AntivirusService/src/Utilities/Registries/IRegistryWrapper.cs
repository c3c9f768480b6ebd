/*
 * Disposable wrapper over one registry key. It reads value and subkey names, gets values, and sets
 * values with a RegistryValueKind. Subkeys open read-only unless writable is passed as true.
 */
using System;
using Microsoft.Win32;

namespace Calvelix.Utilities.Registries
{
    public interface IRegistryWrapper : IDisposable
    {
        string Name { get; }

        string[] GetValueNames();

        string[] GetSubRegistryNames();

        object GetValue(string name);

        void SetValue<T>(string name, T value, RegistryValueKind kind);

        bool HasSubRegistry(string name);

        IRegistryWrapper OpenSubRegistry(string name, bool writable = false);

        IRegistryWrapper CloseAndOpenOrCreateSubRegistry(string name, bool writable = false);

        IRegistryWrapper OpenOrCreateSubRegistry(string name, bool writable = false);
    }
}
