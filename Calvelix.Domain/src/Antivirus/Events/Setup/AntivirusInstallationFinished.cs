/*
 * Event message reporting whether the antivirus installation finished successfully.
 */
namespace Calvelix.Domain.Antivirus.Events.Setup
{
    public class AntivirusInstallationFinished
    {
        public AntivirusInstallationFinished(bool wasSuccess) => WasSuccess = wasSuccess;
        public bool WasSuccess { get; }
    }
}
