/*
 * Immutable description of a multi-hop route: its own id, the ids of an entry and an exit
 * location, and an OptimalLocationType for the entry. Equality and hashing depend only on Id, so
 * two instances with the same Id but different entry or exit ids count as equal, for example as
 * keys in a HashSet or dictionary.
 */
using System;

namespace Calvelix.Domain.Locations
{
    public class MultiHopLocationData
    {
        private readonly Guid _Id;
        private readonly Guid _EntryLocationId;
        private readonly Guid _ExitLocationId;
        private readonly OptimalLocationType _EntryLocationType;

        public MultiHopLocationData(Guid id, Guid entryLocationId, Guid exitLocationId, OptimalLocationType entryLocationType)
        {
            _Id = id;
            _EntryLocationId = entryLocationId;
            _ExitLocationId = exitLocationId;
            _EntryLocationType = entryLocationType;
        }

        public override bool Equals(object obj)
        {
            MultiHopLocationData multiHopLocationData = obj as MultiHopLocationData;
            if (multiHopLocationData != null)
            {
                // Entry, exit and type are ignored here; a null argument or one of another type
                // returns false.
                return Id == multiHopLocationData.Id;
            }
            return false;
        }

        public override int GetHashCode()
        {
            return Id.GetHashCode();
        }

        public Guid Id
        {
            get
            {
                return _Id;
            }
        }

        public Guid EntryLocationId
        {
            get
            {
                return _EntryLocationId;
            }
        }

        public Guid ExitLocationId
        {
            get
            {
                return _ExitLocationId;
            }
        }

        public OptimalLocationType EntryLocationType
        {
            get
            {
                return _EntryLocationType;
            }
        }
    }
}
