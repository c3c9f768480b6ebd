using Calvelix.Domain.Locations;

namespace Calvelix.Domain.Tests;

internal static class TestLocations
{
    /// <summary>
    /// Passing a dedicated IP id makes the location DedicatedIp; without one it is Generic. Each
    /// call gets a new Guid.
    /// </summary>
    public static Location Server(string name, int? dedicatedIpId = null) =>
        new(Guid.NewGuid(), name, name + ".vpn.test", new List<string>(), "nl", "Netherlands", "", 10, true,
            new List<string>(), dedicatedIpId.HasValue ? LocationType.DedicatedIp : LocationType.Generic, false, "key",
            Guid.Empty, dedicatedIpId: dedicatedIpId);

    /// <summary>
    /// A DoubleLocation built around a fixed Sweden MultiHopLocation, with new Guids on every call.
    /// </summary>
    public static Location MultiHop(string name) =>
        new DoubleLocation(Guid.NewGuid(), name, name + ".vpn.test", new List<string>(), "de", "Germany", true, "", 10,
            new MultiHopLocation(Guid.NewGuid(), "Sweden", "se", "Sweden", "se.vpn.test", true, new List<string>(),
                false, OptimalLocationType.None, "se", "key"),
            "key", Guid.NewGuid());
}
