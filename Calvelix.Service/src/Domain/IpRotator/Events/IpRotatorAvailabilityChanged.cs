/*
 * Immutable event message carrying two flags set once in the constructor: whether the IP rotator
 * is currently available, and whether that availability has changed.
 */
namespace Calvelix.Domain.IpRotator.Events
{
    public class IpRotatorAvailabilityChanged
    {
        private readonly bool isAvailable;
        private readonly bool hasAvailabilityChanged;

        public IpRotatorAvailabilityChanged(bool isAvailable, bool hasAvailabilityChanged)
        {
            this.isAvailable = isAvailable;
            this.hasAvailabilityChanged = hasAvailabilityChanged;
        }

        public bool IsAvailable => isAvailable;

        public bool HasAvailabilityChanged => hasAvailabilityChanged;
    }
}
