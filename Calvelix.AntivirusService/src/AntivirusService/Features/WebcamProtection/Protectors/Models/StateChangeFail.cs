/*
 * Immutable report of a failed protection status update: the on/off state still in effect and the
 * result that caused the failure.
 */
namespace Calvelix.AntivirusService.Features.WebcamProtection.Protectors.Models
{
    public class StateChangeFail
    {
        public StateChangeFail(bool isOnNow, StatusUpdateResult reason)
        {
            IsOnNow = isOnNow;
            Reason = reason;
        }
        
        public bool IsOnNow { get; }
        public StatusUpdateResult Reason { get; }
    }
}
