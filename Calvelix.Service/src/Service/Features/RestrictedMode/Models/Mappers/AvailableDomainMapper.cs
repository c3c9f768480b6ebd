/*
 * Extension that builds the AvailableDomain model from AvailableDomainData by copying the three
 * fields. The data must not be null, which is why callers use ?. before calling it.
 */
using Calvelix.Vpn.Infrastructure.Persistence.Contracts.AvailableDomain;

namespace Calvelix.Service.Features.RestrictedMode.Models.Mappers;

public static class AvailableDomainMapper
{
    public static AvailableDomain MapToModel(this AvailableDomainData data)
    {
        return new AvailableDomain
        {
            HostName = data.HostName,
            IsProxy = data.IsProxy,
            Url = data.Url
        };
    }
}
