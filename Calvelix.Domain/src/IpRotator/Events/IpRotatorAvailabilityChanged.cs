/*
 * Immutable event message carrying two flags, an availability state and whether it changed, each
 * set once by the constructor and exposed through read-only properties.
 */
namespace Calvelix.Domain.IpRotator.Events
{
    public class IpRotatorAvailabilityChanged
    {
        private readonly bool _IsAvailable;
        private readonly bool _HasAvailabilityChanged;

        /// <summary>
        /// The two flags are independent; nothing here checks them against each other.
        /// </summary>
        public IpRotatorAvailabilityChanged(bool isAvailable, bool hasAvailabilityChanged)
        {
            _IsAvailable = isAvailable;
            _HasAvailabilityChanged = hasAvailabilityChanged;
        }

        public bool IsAvailable
        {
            get
            {
                return _IsAvailable;
            }
        }

        public bool HasAvailabilityChanged
        {
            get
            {
                return _HasAvailabilityChanged;
            }
        }
    }
}
