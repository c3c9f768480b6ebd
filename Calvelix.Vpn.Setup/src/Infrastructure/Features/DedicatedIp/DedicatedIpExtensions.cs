/*
 * Converts a dedicated-IP record returned by the API into a domain Location, so that a dedicated
 * IP can be listed and connected to like any other server location.
 */
using Calvelix.API.Models.DedicatedIp;
using Calvelix.Domain.Locations;
using System;
using System.Collections.Generic;

namespace Calvelix.Infrastructure.Features.DedicatedIp
{
    public static class DedicatedIpExtensions
    {
        /// <summary>
        /// dedicatedIpId defaults to null and is passed through unchanged as the last constructor
        /// argument.
        /// </summary>
        public static Location ToLocation(this DedicatedIpInfo info, int? dedicatedIpId = null)
        {
            // Most values are copied from info.Location, which must not be null. The server list
            // wraps only DedicatedServer.Ip in a one-element list. The type, the booleans,
            // Guid.Empty, the empty string and 0 are the same on every call.
            return new Location(
                info.Location.Id,
                info.Location.Location,
                info.Location.ConnectionName,
                new List<string> { info.Location.DedicatedServer.Ip },
                info.Location.CountryCode,
                info.Location.Country,
                info.Location.Region,
                info.Location.Load,
                true,
                info.Location.Tags,
                LocationType.DedicatedIp,
                false,
                info.Location.PublicKey,
                 Guid.Empty,
                false,
                false,
                string.Empty,
                0,
                dedicatedIpId
            );
        }
    }
}
