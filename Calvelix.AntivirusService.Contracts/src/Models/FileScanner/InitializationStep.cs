/*
 * Scan start-up steps, CheckingDb through Complete, numbered from zero.
 */
namespace Calvelix.AntivirusService.Contracts.Models.FileScanner
{
    public enum InitializationStep
    {
        CheckingDb = 0,
        UpdatingDb,
        Initializing,
        Scanning,
        Complete,
    }
}
