using System.Collections.Generic;
using Newtonsoft.Json;

namespace Calvelix.API.Analytics.Models;

/// <summary>
/// Device details sent with a session for troubleshooting.
/// </summary>
public class DebugData
{
    /// <summary>
    /// The JSON names are snake_case and fixed by the attributes, so renaming a property leaves the
    /// payload unchanged.
    /// </summary>
    [JsonProperty("hours_since_last_update")]
    public int HoursSinceLastUpdate { get; set; }

    [JsonProperty("device_cpu")]
    public string DeviceCpu { get; set; }

    [JsonProperty("device_network_adapters")]
    public List<string> DeviceNetworkAdapters { get; set; }

    [JsonProperty("device_ram_mb")]
    public long DeviceRamMegabytes { get; set; }

    [JsonProperty("device_system_drive_model")]
    public string DeviceSystemDriveModel { get; set; }
}
