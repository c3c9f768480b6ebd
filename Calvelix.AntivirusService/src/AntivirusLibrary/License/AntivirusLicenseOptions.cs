/*
 * Settable license options: how often to check, and the days-before-expiry threshold for renewal.
 */
using System;

namespace Calvelix.AntivirusLibrary.License
{
    public class AntivirusLicenseOptions
    {
        public TimeSpan LicenseCheckInterval { get; set; }
        public int LicenseValidityDaysToStartRenewal { get; set; }
    }
}
