using Microsoft.Win32;
using Calvelix.Utilities.ContextMenu.Options;
using Calvelix.Utilities.Registries;

namespace Calvelix.Utilities.ContextMenu;

/// <summary>
/// Adds the scan command to the Explorer menu of every file (HKEY_CLASSES_ROOT\*\shell\&lt;service&gt;).
/// Its namespace is 026's (Calvelix.Utilities.ContextMenu, where the interface stands with no
/// implementation); it stands here until 026 holds it. Registry access is Windows-only.
/// </summary>
public class ContextMenuRegistrator : IContextMenuRegistrator
{
    /// <summary>
    /// Only the presence of this value counts: Disable writes it with empty data, and Enable and
    /// IsEnabled test whether it exists.
    /// </summary>
    private const string DisabledValueName = "LegacyDisable";
    private readonly IRegistryProvider _registryProvider;
    private readonly AntivirusContextMenuRegistryOptions _options;

    public ContextMenuRegistrator(IRegistryProvider registryProvider, AntivirusContextMenuRegistryOptions options)
    {
        _registryProvider = registryProvider;
        _options = options;
    }

    /// <summary>
    /// The asterisk key applies the verb to every file type. Unregister and the other methods use
    /// the current ServiceName, so entries written under an earlier name are left in place.
    /// </summary>
    private string ShellKeyPath => $@"*\shell\{_options.ServiceName}";

    public void Register(string commandName)
    {
        using var classesRoot = _registryProvider.ClassesRoot();
        // Running Register again on an existing key overwrites MUIVerb, Icon and the command
        // rather than failing.
        using var shellKey = classesRoot.OpenOrCreateSubRegistry(ShellKeyPath, writable: true);
        shellKey.SetValue("MUIVerb", commandName, RegistryValueKind.String);
        WritePaths(shellKey);
    }

    public void UpdateName(string updatedCommandName)
    {
        // UpdateName, SynchronizePath, Disable and Enable do nothing when the key is absent; only
        // Register creates it.
        using var shellKey = OpenShellKey();
        shellKey?.SetValue("MUIVerb", updatedCommandName, RegistryValueKind.String);
    }

    public void SynchronizePath()
    {
        using var shellKey = OpenShellKey();
        if (shellKey is not null)
        {
            WritePaths(shellKey);
        }
    }

    public void Disable()
    {
        using var shellKey = OpenShellKey();
        shellKey?.SetValue(DisabledValueName, string.Empty, RegistryValueKind.String);
    }

    public void Enable()
    {
        using var shellKey = OpenShellKey();
        if (shellKey is not null && shellKey.HasValue(DisabledValueName))
        {
            shellKey.DeleteValue(DisabledValueName);
        }
    }

    public void Unregister()
    {
        using var classesRoot = _registryProvider.ClassesRoot();
        if (classesRoot.HasSubRegistry(ShellKeyPath))
        {
            // Removes the command subkey together with the verb key.
            classesRoot.DeleteSubKeyTree(ShellKeyPath);
        }
    }

    public bool IsRegistered()
    {
        using var classesRoot = _registryProvider.ClassesRoot();
        return classesRoot.HasSubRegistry(ShellKeyPath);
    }

    public bool IsEnabled()
    {
        using var shellKey = OpenShellKey();
        return shellKey is not null && !shellKey.HasValue(DisabledValueName);
    }

    /// <summary>
    /// Null when the verb is not registered; the caller disposes the returned key.
    /// </summary>
    private IRegistryWrapper? OpenShellKey()
    {
        using var classesRoot = _registryProvider.ClassesRoot();
        return classesRoot.OpenSubRegistry(ShellKeyPath, writable: true);
    }

    private void WritePaths(IRegistryWrapper shellKey)
    {
        shellKey.SetValue("Icon", _options.ContextMenuIconPath, RegistryValueKind.String);
        using var commandKey = shellKey.OpenOrCreateSubRegistry("command", writable: true);
        // The default value of command is the quoted executable followed by the clicked file as
        // "%1", for example "C:\Tools\scan.exe" "C:\Docs\a b.txt". The quotes keep paths with
        // spaces as single arguments.
        commandKey.SetValue(string.Empty, $"\"{_options.CmdPath}\" \"%1\"", RegistryValueKind.String);
    }
}
