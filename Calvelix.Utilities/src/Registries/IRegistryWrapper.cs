/*
 * Wraps one Windows registry key for reading, writing and deleting its named values and for moving
 * to its child keys. Each child key comes back as another disposable wrapper, so every opened key
 * must be disposed on its own.
 */
using System;

using FluentResults;

using Microsoft.Win32;

namespace Calvelix.Utilities.Registries;

public interface IRegistryWrapper : IDisposable
{
    public string Name { get; }

    public string[] GetValueNames();

    public string[] GetSubRegistryNames();

    public object? GetValue(string name);

    public Result SetValue<T>(string name, T value, RegistryValueKind kind);

    public void DeleteValue(string name);

    public bool HasValue(string name);

    public void DeleteSubKeyTree(string subKey);

    public bool HasSubRegistry(string name);

    /// <summary>
    /// May return null when the child key can't be opened; the OpenOrCreate variants return a
    /// non-nullable wrapper instead.
    /// </summary>
    public IRegistryWrapper? OpenSubRegistry(string name, bool writable = false);

    public IRegistryWrapper CloseAndOpenOrCreateSubRegistry(string name, bool writable = false);

    public IRegistryWrapper OpenOrCreateSubRegistry(string name, bool writable = false);
}
