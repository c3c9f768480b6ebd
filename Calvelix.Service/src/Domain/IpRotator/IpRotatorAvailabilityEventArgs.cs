/*
 * Sealed EventArgs form of the IP rotator availability event. It carries the same two flags,
 * current availability and whether it changed, both fixed at construction with no setters.
 */
using System;

namespace Calvelix.Domain.IpRotator
{
    public sealed class IpRotatorAvailabilityEventArgs : EventArgs
    {
        private readonly bool isAvailable;
        private readonly bool hasAvailabilityChanged;

        public IpRotatorAvailabilityEventArgs(bool isAvailable, bool hasAvailabilityChanged)
        {
            this.isAvailable = isAvailable;
            this.hasAvailabilityChanged = hasAvailabilityChanged;
        }

        public bool IsAvailable => isAvailable;

        public bool HasAvailabilityChanged => hasAvailabilityChanged;
    }
}
