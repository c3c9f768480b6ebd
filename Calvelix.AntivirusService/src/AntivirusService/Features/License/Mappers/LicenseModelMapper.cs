/*
 * Translates licence types between the persistence, core and external contract enums. It offers
 * three extension methods: persistence to core, external to persistence, and persistence to
 * external. Each one is a one-to-one switch over None, Limited and Full. A value outside those
 * three throws InvalidEnumArgumentException instead of being passed through. Code that reads
 * stored settings, such as the expiry handler, the query handler and the type provider, depends on
 * this.
 */
using System.ComponentModel;
using AntivirusLicenseType = TelleRen.Core.Contracts.License.LicenseType;
using ExternalLicenseType = Calvelix.AntivirusService.Contracts.License.Models.LicenseType;
using PersistenceLicenseType = TelleRen.Persistence.Contracts.License.LicenseType;

namespace Calvelix.AntivirusService.Features.License.Mappers;

public static class LicenseModelMapper
{
    public static AntivirusLicenseType ToCore(this PersistenceLicenseType licenseType)
    {
        var mappedLincenceType = licenseType switch
        {
            PersistenceLicenseType.None => AntivirusLicenseType.None,
            PersistenceLicenseType.Limited => AntivirusLicenseType.Limited,
            PersistenceLicenseType.Full => AntivirusLicenseType.Full,
            _ => throw new InvalidEnumArgumentException(nameof(licenseType), (int)licenseType, licenseType.GetType())
        };
        return mappedLincenceType;
    }

    /// <summary>
    /// This is the only mapping that starts from the external type, for storing a value that came
    /// from a client; there is no external-to-core mapping here.
    /// </summary>
    public static PersistenceLicenseType ToPersistence(this ExternalLicenseType licenseType)
    {
        var mappedLicenceType = licenseType switch
        {
            ExternalLicenseType.None => PersistenceLicenseType.None,
            ExternalLicenseType.Limited => PersistenceLicenseType.Limited,
            ExternalLicenseType.Full => PersistenceLicenseType.Full,
            _ => throw new InvalidEnumArgumentException(nameof(licenseType), (int)licenseType, licenseType.GetType())
        };
        return mappedLicenceType;
    }

    public static ExternalLicenseType ToExternal(this PersistenceLicenseType licenseType)
    {
        var mappedLicenceType = licenseType switch
        {
            PersistenceLicenseType.None => ExternalLicenseType.None,
            PersistenceLicenseType.Limited => ExternalLicenseType.Limited,
            PersistenceLicenseType.Full => ExternalLicenseType.Full,
            _ => throw new InvalidEnumArgumentException(nameof(licenseType), (int)licenseType, licenseType.GetType())
        };
        return mappedLicenceType;
    }
}
