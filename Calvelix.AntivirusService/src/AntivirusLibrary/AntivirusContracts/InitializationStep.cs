/*
 * Five steps, from checking the database through scanning to complete.
 */
namespace Calvelix.AntivirusLibrary.AntivirusContracts
{
    public enum InitializationStep
    {
        CheckingDb,
        UpdatingDb,
        Initializing,
        Scanning,
        Complete
    }
}
