namespace Calvelix.AntivirusService.Contracts.Models
{
    /// <summary>
    /// License id and path, matching the same pair stored in AntivirusSettings.
    /// </summary>
    public class LicenseInformation
    {
        public uint LicenseId { get; set; }
        public string LicensePath { get; set; }
    }
}
