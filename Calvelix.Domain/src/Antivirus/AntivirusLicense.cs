/*
 * Read-only pairing of a numeric license id and a license path, both set in the constructor.
 */
namespace Calvelix.Domain.Antivirus
{
    public class AntivirusLicense
    {
        public AntivirusLicense(uint licenseId, string licensePath)
        {
            LicenseId = licenseId;
            LicensePath = licensePath;
        }
        
        public uint LicenseId { get; }
        public string LicensePath { get; }
    }
}
