using FluentResults;
using Microsoft.Win32;
using Calvelix.Utilities.Registries;

namespace Calvelix.Utilities.Windows.DeepLinks.Registration;

/// <summary>
/// Registers appName as a URL protocol under HKEY_CLASSES_ROOT, so that a link such as
/// "calvelix://..." starts appPath with the link as its argument (the app's DeepLinkParser reads
/// it from the command line).
/// </summary>
public class DeepLinksRegistrator : IDeepLinksRegistrator
{
    private readonly IRegistryProvider _registryProvider;

    public DeepLinksRegistrator(IRegistryProvider registryProvider)
    {
        _registryProvider = registryProvider;
    }

    public void Register(string appName, string appPath)
    {
        using var protocolKey = _registryProvider.ClassesRoot().CloseAndOpenOrCreateSubRegistry(appName, true);
        ThrowIfFailed(protocolKey.SetValue(string.Empty, "URL:" + appName, RegistryValueKind.String));
        ThrowIfFailed(protocolKey.SetValue("URL Protocol", string.Empty, RegistryValueKind.String));

        using var commandKey = protocolKey.OpenOrCreateSubRegistry(@"shell\open\command", true);
        ThrowIfFailed(commandKey.SetValue(string.Empty, $"\"{appPath}\" \"%1\"", RegistryValueKind.String));
    }

    public void Unregister(string appName)
    {
        using var classesRoot = _registryProvider.ClassesRoot();

        if (classesRoot.HasSubRegistry(appName))
        {
            classesRoot.DeleteSubKeyTree(appName);
        }
    }

    private static void ThrowIfFailed(Result result)
    {
        if (result.IsFailed)
        {
            throw new InvalidOperationException(string.Join("; ", result.Errors.Select(e => e.Message)));
        }
    }
}
