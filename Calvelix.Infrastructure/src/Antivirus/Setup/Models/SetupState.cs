/*
 * Enumerates the overall setup states. With no explicit values, they number 0 to 3 in declaration
 * order.
 */
namespace Calvelix.Infrastructure.Antivirus.Setup.Models;

public enum SetupState
{
    NotSetup,
    SetupInProgress,
    SetupRepairRequired,
    Setup
}
