/*
 * Event message carrying, read-only, which antivirus setup step just started.
 */
using Calvelix.Domain.Antivirus.Setup;

namespace Calvelix.Domain.Antivirus.Events.Setup
{
    public class AntivirusSetupStepStarted
    {
        public AntivirusSetupStepStarted(AntivirusSetupStep step) => Step = step;
        public AntivirusSetupStep Step { get; }
    }
}
