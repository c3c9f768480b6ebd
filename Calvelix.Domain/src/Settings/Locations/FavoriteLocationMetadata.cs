/*
 * Identifies a favorite by a location GUID and a city flag, and gives value equality over both
 * fields.
 */
using System;
using Calvelix.Domain.Locations;

namespace Calvelix.Domain.Settings.Locations
{
    public class FavoriteLocationMetadata
    {
        public FavoriteLocationMetadata(Guid locationGuid, bool isCity = true)
        {
            LocationGuid = locationGuid;
            IsCity = isCity;
        }

        public Guid LocationGuid { get; }

        public bool IsCity { get; }

        public bool IsSameLocation(Location location)
        {
            // For a GeneralLocation the city flag must match too, so a city entry and a non-city
            // entry with the same GUID stay distinct. Other location types compare the GUID only,
            // and a null location throws when Id is read.
            if (location is GeneralLocation generalLocation)
            {
                return generalLocation.Id.Equals(LocationGuid) && generalLocation.IsCity.Equals(IsCity);
            }

            return location.Id.Equals(LocationGuid);
        }

        public override bool Equals(object obj)
        {
            return obj is FavoriteLocationMetadata metadata && metadata.IsCity.Equals(IsCity) && metadata.LocationGuid.Equals(LocationGuid);
        }

        public override int GetHashCode()
        {
            // Multiplying by 397 before the XOR mixes the flag into the GUID hash. Equal objects
            // hash alike because both methods use the same two fields.
            return (LocationGuid.GetHashCode() * 397) ^ IsCity.GetHashCode();
        }

        protected bool Equals(FavoriteLocationMetadata other)
        {
            return LocationGuid.Equals(other.LocationGuid) && IsCity == other.IsCity;
        }
    }
}
