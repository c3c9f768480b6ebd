using System.Threading.Tasks;

namespace Calvelix.AntivirusLibrary.AntivirusContracts.Interfaces
{
    /// <summary>
    /// Drives the nullable license flags on IAntivirus, which stay null until a check succeeds.
    /// </summary>
    public interface ILicenseExpirationChecker
    {
        /// <summary>
        /// Returns <c>true</c>, if license is successfully checked.
        /// Otherwise <c>false</c>
        /// </summary>
        Task<bool> CheckLicense();
    }
}
