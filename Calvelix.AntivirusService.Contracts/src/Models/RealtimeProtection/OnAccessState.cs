/*
 * On-access states; NotInitialized is the zero default.
 */
namespace Calvelix.AntivirusService.Contracts.Models.RealtimeProtection
{
    public enum OnAccessState
    {
        NotInitialized = 0,
        Initializing,
        Initialized
    }
}
