// Stands in for the DeviceId.Windows package, which is not served here (only DeviceId itself is).
// Only the members that the code calls: OnWindows and AddWindowsDeviceId.
using System;
using System.Runtime.Versioning;
using Microsoft.Win32;

namespace DeviceId;

/// <summary>
/// Adds Windows-only components to a DeviceIdBuilder.
/// </summary>
public class WindowsDeviceIdBuilder
{
    private readonly DeviceIdBuilder _baseBuilder;

    internal WindowsDeviceIdBuilder(DeviceIdBuilder baseBuilder)
    {
        _baseBuilder = baseBuilder;
    }

    public WindowsDeviceIdBuilder AddComponent(string name, IDeviceIdComponent component)
    {
        _baseBuilder.AddComponent(name, component);
        return this;
    }
}

public static class WindowsDeviceIdBuilderExtensions
{
    /// <summary>
    /// Runs the configuration only on Windows; elsewhere the builder is left as it is.
    /// </summary>
    public static DeviceIdBuilder OnWindows(this DeviceIdBuilder builder, Action<WindowsDeviceIdBuilder> windowsBuilderConfiguration)
    {
        if (OperatingSystem.IsWindows())
        {
            windowsBuilderConfiguration(new WindowsDeviceIdBuilder(builder));
        }

        return builder;
    }

    /// <summary>
    /// Adds the machine's identifier that Windows keeps in the registry.
    /// </summary>
    public static WindowsDeviceIdBuilder AddWindowsDeviceId(this WindowsDeviceIdBuilder builder)
    {
        return builder.AddComponent("WindowsDeviceId", new MachineGuidComponent());
    }

    [SupportedOSPlatform("windows")]
    private sealed class MachineGuidComponent : IDeviceIdComponent
    {
        public string GetValue()
        {
            using var key = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\Cryptography");
            return key?.GetValue("MachineGuid") as string;
        }
    }
}
