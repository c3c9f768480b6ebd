/*
 * Turns the expiration date from the date provider into day counts and expired or expiring flags;
 * every call queries the provider again, falling back to the last non-null date seen, or to
 * DateTime.MinValue if none has ever been returned.
 */
using System;
using Calvelix.Utilities.Environments;
using Calvelix.Utilities.Timing;

namespace Calvelix.AntivirusLibrary.License
{
    public class AntivirusLicenseExpirationInfoProvider : IAntivirusLicenseExpirationInfoProvider
    {
        private readonly IAntivirusLicenseExpirationDateProvider _expirationDateProvider;
        private readonly ITimeProvider _timeProvider;
        private readonly AntivirusLicenseOptions _options;
        private DateTime? _lastExpirationDate;

         public AntivirusLicenseExpirationInfoProvider(
            IAntivirusLicenseExpirationDateProvider expirationDateProvider,
            ITimeProvider timeProvider,
            AntivirusLicenseOptions options)
        {
            _expirationDateProvider = expirationDateProvider;
            _timeProvider = timeProvider;
            _options = options;
        }

        public bool IsExpired()
        {
            var expirationDays = GetDaysUntilExpiration();
            return expirationDays == 0;
        }

        public bool IsExpiring()
        {
            var expirationDays = GetDaysUntilExpiration();
            // A uint compared with an int widens both to long; with a threshold of 30, 12 days
            // gives true, and 0 days, already expired, also counts as expiring.
            return expirationDays <= _options.LicenseValidityDaysToStartRenewal;
        }

        public uint GetDaysUntilExpiration()
        {
            var expirationDate = GetExpirationDate();
            return Utilities.Time.GetDaysToDate(_timeProvider, expirationDate);
        }

        private DateTime GetExpirationDate()
        {
            var actualExpirationDate = _expirationDateProvider.GetExpirationDate();
            // A null from the provider keeps the earlier date, so a temporary failure does not
            // erase the date already known.
            _lastExpirationDate = actualExpirationDate ??
                                  _lastExpirationDate;

            var result = _lastExpirationDate;
            return result ?? DateTime.MinValue;
        }
    }
}
