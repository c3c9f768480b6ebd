/*
 * Immutable link from a multi-hop record id to its entry and exit location ids, plus the entry
 * location's optimal type. Equality and hashing use only Id, so two instances with the same id but
 * different entry or exit ids compare equal.
 */
using System;

namespace Calvelix.Domain.Locations
{
    public class MultiHopLocationData
    {
        private readonly Guid id;
        private readonly Guid entryLocationId;
        private readonly Guid exitLocationId;
        private readonly OptimalLocationType entryLocationType;

        public MultiHopLocationData(Guid id, Guid entryLocationId, Guid exitLocationId, OptimalLocationType entryLocationType)
        {
            this.id = id;
            this.entryLocationId = entryLocationId;
            this.exitLocationId = exitLocationId;
            this.entryLocationType = entryLocationType;
        }

        #region Properties

        public Guid Id => id;

        public Guid EntryLocationId => entryLocationId;

        public Guid ExitLocationId => exitLocationId;

        public OptimalLocationType EntryLocationType => entryLocationType;

        #endregion Properties

        public override bool Equals(object obj)
        {
            // The pattern match returns false for null and for any other type.
            if (obj is MultiHopLocationData locationData)
            {
                return Id == locationData.Id;
            }

            return false;
        }

        public override int GetHashCode()
        {
            // Hashes the same single field that Equals compares, keeping the two consistent.
            return Id.GetHashCode();
        }
    }
}
