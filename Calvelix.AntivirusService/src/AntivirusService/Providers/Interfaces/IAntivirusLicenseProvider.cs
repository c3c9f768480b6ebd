/*
 * Holds the current license and its path: SetLicense stores an id and a path, ClearLicense drops
 * them, and LicenseExists reports whether one is held.
 */
using Calvelix.AntivirusService.Contracts.Models;

namespace Calvelix.AntivirusService.Providers.Interfaces
{
    public interface IAntivirusLicenseProvider
    {
        public string LicensePath { get; }

        public LicenseInformation License { get; }

        public bool LicenseExists { get; }

        void SetLicense(uint licenseId, string licensePath);

        void ClearLicense();
    }
}
