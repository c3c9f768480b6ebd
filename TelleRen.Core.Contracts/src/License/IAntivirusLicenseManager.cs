/*
 * Checks whether the license expires within a given number of days, and installs a license from a
 * file path.
 */
namespace TelleRen.Core.Contracts.License
{
    public interface IAntivirusLicenseManager
    {
        Task<bool> IsExpiring(int inDays);
        Task UpdateLicense(string licensePath);
    }
}
