/*
 * Extension methods that convert between the domain ManualLocation and the editable
 * ManualLocationInputModel, in both directions.
 */
using System.Globalization;
using Calvelix.Domain.Locations;
using Calvelix.Features.ManualConnect.Models;
using Calvelix.Utilities;

namespace Calvelix.Features.ManualConnect.Mappers
{
    public static class ManualConnectModelsMapper
    {
        public static ManualLocationInputModel ToInputLocation(this ManualLocation location)
        {
            // A missing port becomes an empty string and any other port becomes invariant-culture
            // text, because the input model holds every field as a string.
            return new ManualLocationInputModel(
                location.Username,
                location.Password,
                location.Host,
                location.Port?.ToString(CultureInfo.InvariantCulture) ?? string.Empty,
                new Models.ManualConnectionProtocol(location.Protocol));
        }

        public static ManualLocation ToLocation(this ManualLocationInputModel input)
        {
            // Takes the current value of each reactive property, so the result reflects edits made
            // so far. The port text is turned back into a number with ToInt.
            return new ManualLocation(
                input.Username.Value,
                input.Password.Value,
                input.Host.Value,
                input.Port.Value.ToInt(),
                input.Protocol.Value.Protocol);
        }
    }
}
