/*
 * Declares a single synchronous bool check, IsSupported.
 */
namespace Calvelix.Infrastructure.Antivirus.Compatibility
{
    public interface IAntivirusCompatibilityChecker
    {
        bool IsSupported();
    }
}
