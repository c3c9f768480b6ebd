/*
 * Engine lifecycle states, with NotInitialized as the zero default.
 */
namespace Calvelix.AntivirusService.Contracts.Models
{
    public enum EngineState
    {
        NotInitialized = 0,
        Initializing,
        Initialized
    }
}
