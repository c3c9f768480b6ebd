namespace Calvelix.AntivirusService.Contracts.Events.WebcamProtection
{
    /// <summary>
    /// Whether webcam protection is running after the change.
    /// </summary>
    public class WebcamProtectionStateChanged
    {
        public bool IsOn { get; set; }
    }
}
