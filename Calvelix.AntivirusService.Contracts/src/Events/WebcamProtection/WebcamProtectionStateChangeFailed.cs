/*
 * Event for a webcam protection on or off switch that failed.
 */
using Calvelix.AntivirusService.Contracts.Models.WebcamProtection;

namespace Calvelix.AntivirusService.Contracts.Events.WebcamProtection
{
    public class WebcamProtectionStateChangeFailed
    {
        public bool IsOnNow { get; set; }
        /// <summary>
        /// Defaults to Unknown, so a sender that sets no reason still reports Unknown.
        /// </summary>
        public StateChangeFailReason Reason { get; set; } = StateChangeFailReason.Unknown;
    }
}
