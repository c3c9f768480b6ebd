using FluentResults;
using Microsoft.Win32;
using TelleRen.DeviceCommunication.Webcam.Driver;
using TelleRen.DeviceCommunication.Webcam.Management;
using TelleRen.DeviceCommunication.Webcam.Setup;
using Calvelix.Utilities.Registries;
using Xunit;

namespace TelleRen.DeviceCommunication.Webcam.Tests;

/// <summary>
/// Covers the registry filter setup for the webcam driver and the restart of every present webcam.
/// </summary>
public class DriverRegistrationTests
{
    [Fact]
    public void Filter_IsAddedOnceBesideOtherFilters_AndRemovedLeavingThem()
    {
        var registry = new InMemoryRegistry();
        // The camera key already lists another filter, so the test shows ours is appended beside
        // it rather than replacing it.
        registry.Keys[DriverConstants.CameraRegistryPath] = new Dictionary<string, object> { ["UpperFilters"] = new[] { "other" } };
        // The image key has no UpperFilters value yet, so the first add has to create it.
        registry.Keys[DriverConstants.ImageRegistryPath] = new Dictionary<string, object>();
        // The filter name written is the inf file name without its extension: "valvotor.inf" gives
        // "valvotor".
        var setup = new WebcamDriverSetup(new DriverSetupOptions("valvotor.inf"), null, registry, null, null);

        setup.AddToRegistries();
        // A second add must not list the filter twice.
        setup.AddToRegistries();

        Assert.Equal(new[] { "other", "valvotor" }, registry.Keys[DriverConstants.CameraRegistryPath]["UpperFilters"]);
        Assert.Equal(new[] { "valvotor" }, registry.Keys[DriverConstants.ImageRegistryPath]["UpperFilters"]);

        setup.RemoveFromRegistries();

        Assert.Equal(new[] { "other" }, registry.Keys[DriverConstants.CameraRegistryPath]["UpperFilters"]);
        // When our filter was the only entry, the value is deleted rather than left as an empty
        // list.
        Assert.False(registry.Keys[DriverConstants.ImageRegistryPath].ContainsKey("UpperFilters"));
    }

    [Fact]
    public void Restart_TriesEveryWebcam_AndFailsWhenOneDoesNotComeBack()
    {
        // Only CAM1 fails; CAM2 still has to be restarted.
        var devices = new RecordingDeviceControl("USB\\CAM1", "USB\\CAM2") { FailingToDisable = "USB\\CAM1" };

        var restarted = new WebcamDeviceManager(devices).RestartAllWebcams();

        Assert.False(restarted);
        // A device that failed to disable is not enabled again, and its failure does not stop the
        // loop over the other cameras.
        Assert.Equal(new[] { "disable USB\\CAM1", "disable USB\\CAM2", "enable USB\\CAM2" }, devices.Calls);
    }

    /// <summary>
    /// Records every call in order; only the camera class reports devices.
    /// </summary>
    private sealed class RecordingDeviceControl(params string[] cameras) : IDeviceControl
    {
        public string FailingToDisable { get; init; }

        public List<string> Calls { get; } = new();

        public string[] GetPresentDeviceIds(string deviceClassId) => deviceClassId == DeviceClassIds.Camera ? cameras : [];

        public bool DisableDevice(string deviceId)
        {
            Calls.Add("disable " + deviceId);
            return deviceId != FailingToDisable;
        }

        public bool EnableDevice(string deviceId)
        {
            Calls.Add("enable " + deviceId);
            return true;
        }
    }

    /// <summary>
    /// HKLM as a map of key paths to their values; only the members the driver setup uses.
    /// </summary>
    private sealed class InMemoryRegistry : IRegistryProvider
    {
        public Dictionary<string, Dictionary<string, object>> Keys { get; } = new();

        /// <summary>
        /// The root key holds no values of its own; the setup only opens subkeys from it.
        /// </summary>
        public IRegistryWrapper LocalMachine() => new Key(this, null);

        public IRegistryWrapper CurrentUser() => throw new NotSupportedException();
        public IRegistryWrapper Users() => throw new NotSupportedException();
        public IRegistryWrapper User(string userName) => throw new NotSupportedException();
        public IRegistryWrapper CurrentUserSubKey(string name) => throw new NotSupportedException();
        public IRegistryWrapper ClassesRoot() => throw new NotSupportedException();
        public Result<IRegistryWrapper> NetworkInterfaceTcpIpParameters(Guid networkAdapterId, bool writable = false) => throw new NotSupportedException();

        private sealed class Key(InMemoryRegistry registry, Dictionary<string, object> values) : IRegistryWrapper
        {
            public string Name => null;
            public object GetValue(string name) => values.GetValueOrDefault(name);
            public Result SetValue<T>(string name, T value, RegistryValueKind kind)
            {
                // Stores the value exactly as passed, whatever the kind, so the assertions compare
                // the arrays that were written.
                values[name] = value;
                return Result.Ok();
            }
            public void DeleteValue(string name) => values.Remove(name);
            public IRegistryWrapper OpenSubRegistry(string name, bool writable = false) =>
                registry.Keys.TryGetValue(name, out var subValues) ? new Key(registry, subValues) : null;
            public void Dispose() { }

            public string[] GetValueNames() => throw new NotSupportedException();
            public string[] GetSubRegistryNames() => throw new NotSupportedException();
            public bool HasValue(string name) => throw new NotSupportedException();
            public void DeleteSubKeyTree(string subKey) => throw new NotSupportedException();
            public bool HasSubRegistry(string name) => throw new NotSupportedException();
            public IRegistryWrapper CloseAndOpenOrCreateSubRegistry(string name, bool writable = false) => throw new NotSupportedException();
            public IRegistryWrapper OpenOrCreateSubRegistry(string name, bool writable = false) => throw new NotSupportedException();
        }
    }
}
