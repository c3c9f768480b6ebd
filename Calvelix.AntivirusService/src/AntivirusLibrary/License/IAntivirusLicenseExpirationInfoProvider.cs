/*
 * Answers expiry questions about the antivirus license; the unsigned day count cannot go negative.
 */
namespace Calvelix.AntivirusLibrary.License
{
    public interface IAntivirusLicenseExpirationInfoProvider
    {
        bool IsExpired();

        bool IsExpiring();

        uint GetDaysUntilExpiration();
    }
}
