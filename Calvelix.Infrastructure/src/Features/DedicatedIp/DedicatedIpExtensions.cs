/*
 * Maps dedicated IP info onto a Location of type DedicatedIp. The dedicated server's IP is its
 * only address, and the optional dedicated IP id is passed through unchanged.
 */
using Calvelix.API.Models.DedicatedIp;
using Calvelix.Domain.Locations;

namespace Calvelix.Infrastructure.Features.DedicatedIp;

public static class DedicatedIpExtensions
{
    public static Location ToLocation(this DedicatedIpInfo info, int? dedicatedIpId = null)
    {
        // Arguments are positional, so their order must match the Location constructor.
        return new (info.Location.Id, info.Location.Location, info.Location.ConnectionName, 
            new List<string> { info.Location.DedicatedServer.Ip}, info.Location.CountryCode, info.Location.Country,  
                       info.Location.Region, info.Location.Load, true, info.Location.Tags, LocationType.DedicatedIp, false,
                        info.Location.PublicKey, Guid.Empty, false, false, String.Empty, 0,dedicatedIpId);
    }
}
