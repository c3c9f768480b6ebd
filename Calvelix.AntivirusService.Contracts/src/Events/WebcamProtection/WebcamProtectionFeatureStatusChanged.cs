namespace Calvelix.AntivirusService.Contracts.Events.WebcamProtection
{
    /// <summary>
    /// Feature-level switch, separate from whether protection is currently running.
    /// </summary>
    public class WebcamProtectionFeatureStatusChanged
    {
        public bool IsEnabled { get; set; }
    }
}
