/*
 * Holds an immutable result of an external connection-data lookup, with the same eight values as
 * ExternalUserDataChanged. The constructor passes ip and countryCode through Guard.NotEmpty before
 * storing anything, and the other six values are taken as given. ExternalUserData caches this
 * type, raises it in its event and reads its CountryCode and Secured values when deciding what to
 * persist.
 */
using Calvelix.Utilities;
namespace Calvelix.Domain.ExternalUserData
{
    public class ExternalUserDataInfo
    {
        private readonly string _ip;
        private readonly string _city;
        private readonly string _countryCode;
        private readonly bool _isTorrentFriendly;
        private readonly bool _secured;
        private readonly string _isp;
        private readonly bool _isRestricted;
        private readonly string _country;

        public ExternalUserDataInfo(
            string ip,
            string city,
            string countryCode,
            bool isTorrentFriendly,
            bool secured,
            string isp,
            bool isRestricted,
            string country)
        {
            // Only these two inputs are checked. City, isp and country can still be null or empty.
            Guard.NotEmpty(ip, nameof(ip));
            Guard.NotEmpty(countryCode, nameof(countryCode));

            _ip = ip;
            _city = city;
            _countryCode = countryCode;
            _isTorrentFriendly = isTorrentFriendly;
            _secured = secured;
            _isp = isp;
            _isRestricted = isRestricted;
            _country = country;
        }

        public string Ip => _ip;

        public string City => _city;

        public string CountryCode => _countryCode;

        public bool IsTorrentFriendly => _isTorrentFriendly;

        public bool Secured => _secured;

        public string Isp => _isp;

        public bool IsRestricted => _isRestricted;

        public string Country => _country;
    }
}
