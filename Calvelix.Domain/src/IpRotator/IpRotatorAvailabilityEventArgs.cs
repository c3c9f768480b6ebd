/*
 * Sealed EventArgs form of the same two availability flags, so they can travel with a standard
 * .NET event; both are fixed at construction and read back through getters.
 */
using System;

namespace Calvelix.Domain.IpRotator
{
    public sealed class IpRotatorAvailabilityEventArgs : EventArgs
    {
        private readonly bool _isAvailable;
        private readonly bool _hasAvailabilityChanged;

        /// <summary>
        /// Any combination of the two flags is accepted unchecked.
        /// </summary>
        public IpRotatorAvailabilityEventArgs(bool isAvailable, bool hasAvailabilityChanged)
        {
            _isAvailable = isAvailable;
            _hasAvailabilityChanged = hasAvailabilityChanged;
        }

        public bool IsAvailable
        {
            get
            {
                return _isAvailable;
            }
        }

        public bool HasAvailabilityChanged
        {
            get
            {
                return _hasAvailabilityChanged;
            }
        }
    }
}
