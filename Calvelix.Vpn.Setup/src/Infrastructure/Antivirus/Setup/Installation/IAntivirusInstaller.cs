/*
 * Declares a single async InstallAntivirus operation with no result.
 */
namespace Calvelix.Infrastructure.Antivirus.Setup.Installation
{
    public interface IAntivirusInstaller
    {
        Task InstallAntivirus();
    }
}
