/*
 * Translates the service-contract device state into a lowercase text form and into the persistence
 * enum. The persistence enum is a distinct type with the same member names.
 */
using System.ComponentModel;
using Calvelix.Vpn.Infrastructure.Persistence.Contracts.WebContentBlocker;
using WebContentBlockerDeviceState = Calvelix.ServiceContracts.WebContentBlocker.Models.WebContentBlockerDeviceState;

namespace Calvelix.Service.Features.WebContentBlocker.Mappers;

public static class WebContentBlockerDeviceStateMapper
{
    /// <summary>
    /// Uses the member name, so Active becomes "active". The invariant culture keeps the
    /// lowercasing independent of the machine's locale. A value without a named member turns into
    /// its number as text.
    /// </summary>
    public static string ToDto(this WebContentBlockerDeviceState model)
    {
        return model.ToString().ToLower(System.Globalization.CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// Only Active and Error are mapped. Any other value throws InvalidEnumArgumentException.
    /// </summary>
    public static global::Calvelix.Vpn.Infrastructure.Persistence.Contracts.WebContentBlocker.WebContentBlockerDeviceState ToPersistence(this WebContentBlockerDeviceState model)
    {
        return model switch
        {
            WebContentBlockerDeviceState.Active => global::Calvelix.Vpn.Infrastructure.Persistence.Contracts.WebContentBlocker.WebContentBlockerDeviceState.Active,
            WebContentBlockerDeviceState.Error => global::Calvelix.Vpn.Infrastructure.Persistence.Contracts.WebContentBlocker.WebContentBlockerDeviceState.Error,
            _ => throw new InvalidEnumArgumentException($"value {model} is not mapped")
        };
    }
}
