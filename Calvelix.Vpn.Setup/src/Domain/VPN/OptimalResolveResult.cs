/*
 * Immutable value returned by OptimalLocationResolver. It holds the location to use, which may be
 * None, and whether that location was newly resolved rather than passed through.
 */
using Calvelix.Domain.Functional;
using Calvelix.Domain.Locations;

namespace Calvelix.Domain.VPN
{
    public struct OptimalResolveResult
    {
        private readonly Option<Location> location;
        private readonly bool isResolved;

        public OptimalResolveResult(Option<Location> location, bool isResolved)
        {
            this.location = location;
            this.isResolved = isResolved;
        }

        public Option<Location> Location => location;

        public bool IsResolved => isResolved;
    }
}
