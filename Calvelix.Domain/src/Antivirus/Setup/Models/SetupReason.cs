/*
 * Reasons antivirus setup runs: install, update or repair; Install is the default value.
 */
namespace Calvelix.Domain.Antivirus.Setup.Models;

public enum SetupReason
{
    Install,
    Update,
    Repair
}
