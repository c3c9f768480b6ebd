/*
 * Outcome of turning webcam protection on or off, with three distinct failure kinds.
 */
namespace Calvelix.AntivirusService.Features.WebcamProtection.Protectors.Models
{
    public enum StatusUpdateResult
    {
        Started,
        Stopped,
        FailedExpiredSubscription,
        FailedToStart,
        FailedToStop
    }
}
