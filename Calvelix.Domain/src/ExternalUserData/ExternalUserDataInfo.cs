/*
 * Immutable record describing a user's network connection: IP address, location, provider and
 * restriction flags. Only the constructor checks input: ip and countryCode go through
 * Guard.NotEmpty before any property is assigned, and the other strings are stored as given.
 */
using Calvelix.Utilities;

namespace Calvelix.Domain.ExternalUserData
{
    public record ExternalUserDataInfo
    {
        public ExternalUserDataInfo(
            string ip,
            string city,
            string countryCode,
            string region,
            bool isTorrentFriendly,
            bool secured,
            string isp,
            bool isRestricted,
            string country)
        {
            // The properties have init setters, so a with expression or an object initializer can
            // replace Ip or CountryCode later without running these checks.
            Guard.NotEmpty(ip, nameof(ip));
            Guard.NotEmpty(countryCode, nameof(countryCode));

            Ip = ip;
            City = city;
            CountryCode = countryCode;
            Region = region;
            IsTorrentFriendly = isTorrentFriendly;
            Secured = secured;
            Isp = isp;
            IsRestricted = isRestricted;
            Country = country;
        }

        public string Ip { get; init; }

        public string City { get; init; }

        public string CountryCode { get; init; }

        public string Region { get; init; }

        public bool IsTorrentFriendly { get; init; }

        public bool Secured { get; init; }

        public string Isp { get; init; }

        public bool IsRestricted { get; init; }

        public string Country { get; init; }
    }
}
