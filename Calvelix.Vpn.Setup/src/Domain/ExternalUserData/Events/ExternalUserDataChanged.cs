/*
 * Holds one snapshot of external connection data: IP, city, country and country code, ISP, and the
 * secured, restricted and torrent-friendly flags. The constructor sets each value once and
 * read-only properties expose it, so an instance never changes after it is built.
 */
namespace Calvelix.Domain.ExternalUserData.Events
{
    public class ExternalUserDataChanged
    {
        private readonly string _ip;
        private readonly string _city;
        private readonly string _countryCode;
        private readonly bool _isTorrentFriendly;
        private readonly bool _secured;
        private readonly string _isp;
        private readonly bool _isRestricted;
        private readonly string _country;

        public ExternalUserDataChanged(
            string ip,
            string city,
            string countryCode,
            bool isTorrentFriendly,
            bool secured,
            string isp,
            bool isRestricted,
            string country)
        {
            // No argument is checked, so any string field may be null or empty, unlike in
            // ExternalUserDataInfo.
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
