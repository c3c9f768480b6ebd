/*
 * Three states an engine moves through, from not initialized to initialized.
 */
namespace Calvelix.AntivirusLibrary.AntivirusContracts
{
    public enum EngineState
    {
        NotInitialized,
        Initializing,
        Initialized
    }
}
