/*
 * Payload-free event message signalling that antivirus setup has begun.
 */
namespace Calvelix.Domain.Antivirus.Events.Setup
{
    public class AntivirusSetupStarted { }
}
