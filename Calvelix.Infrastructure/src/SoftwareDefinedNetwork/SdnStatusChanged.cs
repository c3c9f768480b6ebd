/*
 * Message pairing whether SDN is enabled with an optional location. Both values are set only in
 * the constructor and exposed through get-only properties.
 */
namespace Calvelix.Infrastructure.SoftwareDefinedNetwork
{
    using Calvelix.Domain.Locations;
    using Calvelix.Utilities.Functional;

    /// <summary>
    /// stattus: isEnabled, location
    /// </summary>
    public class SdnStatusChanged
    {
        public SdnStatusChanged(bool isEnabled, Option<Location> location)
        {
            Location = location;
            IsEnabled = isEnabled;
        }

        public bool IsEnabled { get; }

        public Option<Location> Location { get; }
    }
}
