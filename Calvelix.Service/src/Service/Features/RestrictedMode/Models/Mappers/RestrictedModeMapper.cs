/*
 * Extension that builds the RestrictedMode model from RestrictedModeData by copying the no-borders
 * flag. The data must not be null.
 */
using Calvelix.Vpn.Infrastructure.Persistence.Contracts.RestrictedMode;

namespace Calvelix.Service.Features.RestrictedMode.Models.Mappers;

public static class RestrictedModeMapper
{
    public static Models.RestrictedMode MapToModel(this RestrictedModeData data)
    {
        return new Models.RestrictedMode
        {
            IsNoBordersEnabled = data.IsNoBordersEnabled
        };
    }
}
