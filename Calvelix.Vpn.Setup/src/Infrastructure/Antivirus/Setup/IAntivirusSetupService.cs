/*
 * Declares setup and installation checks, a conditional service start, and a timed wait that
 * returns a bool.
 */
namespace Calvelix.Infrastructure.Antivirus.Setup
{
    public interface IAntivirusSetupService
    {
        bool IsSetupRequired();

        bool IsServiceInstallationRequired();

        void StartServiceIfRequired();

        Task<bool> WaitUntilRunning(TimeSpan timeout);
    }
}
