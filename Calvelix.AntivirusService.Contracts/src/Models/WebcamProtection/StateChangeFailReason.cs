/*
 * Reasons a webcam protection state change failed; Unknown is zero.
 */
namespace Calvelix.AntivirusService.Contracts.Models.WebcamProtection
{
    public enum StateChangeFailReason
    {
        Unknown = 0,
        FailedToStart,
        FailedToStop,
        ExpiredSubscription
    }
}
