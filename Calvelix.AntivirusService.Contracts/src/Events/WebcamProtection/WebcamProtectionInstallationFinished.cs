/*
 * Event closing a webcam protection installation: the resulting status, a failure reason, any
 * other antivirus products and processes using the webcam that were found, and whether any webcam
 * device exists.
 */
using Calvelix.AntivirusService.Contracts.Models;
using Calvelix.AntivirusService.Contracts.Models.WebcamProtection;

namespace Calvelix.AntivirusService.Contracts.Events.WebcamProtection
{
    public class WebcamProtectionInstallationFinished
    {
        public WebcamProtectionStatus Status { get; set; }
        public WebcamProtectionInstallationFailureReason FailureReason { get; set; }
        public AntivirusProduct[] OtherAntivirusProducts { get; set; }
        public ProcessWebcamUsage[] ProcessesUsingWebcam { get; set; }
        public bool HasWebcamDevices { get; set; }
    }
}
