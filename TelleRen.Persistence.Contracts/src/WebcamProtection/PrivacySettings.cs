/*
 * Webcam protection settings: startup behavior, last install time, and a flag disabling the
 * feature.
 */
namespace TelleRen.Persistence.Contracts.WebcamProtection;

public class PrivacySettings
{
    public int Id { get; set; }

    public bool ShouldStartWebcamProtectionOnStartup { get; set; }

    public DateTime? LastWebcamProtectionInstallTime { get; set; }

    public bool IsWebcamProtectionFeatureDisabled { get; set; }
}
